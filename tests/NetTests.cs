/*
 * Exercises Net_ST's request families against the in-process game server. Probe implements
 * MonoBehaviour_Event and keeps the last message type and parser it was handed. Ask clears that
 * record, makes a call and waits for a reply of the expected type. Run drives one of Net_ST's
 * coroutines until its QueueObj callback fires. Connect resets the engine and points persistent
 * data at a new temporary folder before connecting, so no saved login carries over; Guest adds a
 * quick join and a quick login on top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Net_ST against the in-process game server, one test a request family.
public class NetTests
{
    /// <summary>
    /// Receiver passed to Net_ST; only the latest message is kept, and each arrival overwrites the
    /// one before.
    /// </summary>
    public class Probe : MonoBehaviour, MonoBehaviour_Event
    {
        public MSG_TYPE m_type = MSG_TYPE.NONE;
        public MSG_paser m_msg;
        public void Event(MSG_TYPE _msg_type, MSG_paser _msg) { m_type = _msg_type; m_msg = _msg; }
    }

    static Probe Connect(bool fresh = true)
    {
        // Passing false keeps a server the caller already started and configured.
        if (fresh) TestServer.Start();
        Engine.Reset();
        // A new temporary folder for each connection, followed by a PlayerPrefs reload, gives the
        // client an empty save state.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("net-test").FullName);
        PlayerPrefs.Reload();
        Probe p = new GameObject("probe").AddComponent<Probe>();
        Net_ST.I.Connect(false, p);
        Assert.True(TestGame.WaitUntil(() => Net_ST.I.IsConnect()));
        return p;
    }

    static MSG_paser Ask(Probe p, Action call, MSG_TYPE expect)
    {
        // Reset to NONE first, so the wait below can only end on a reply to this call.
        p.m_type = MSG_TYPE.NONE;
        call();
        Assert.True(TestGame.WaitUntil(() => p.m_type != MSG_TYPE.NONE));
        Assert.Equal(expect, p.m_type);
        return p.m_msg;
    }

    static Net_ST.QueueObj Run(Probe p, Func<Action<Net_ST.QueueObj>, IEnumerator> co)
    {
        Net_ST.QueueObj result = null;
        // The coroutine gets a callback that stores its result; the wait ends when the callback
        // has run.
        p.StartCoroutine(co(r => result = r));
        Assert.True(TestGame.WaitUntil(() => result != null));
        return result;
    }

    static Probe Guest(bool fresh = true)
    {
        Probe p = Connect(fresh);
        Assert.True(Run(p, Net_ST.I.QUICK_JOIN).IsSuccess);
        Assert.True(Run(p, Net_ST.I.QUICK_LOGIN).IsSuccess);
        return p;
    }

    [Fact]
    public void QuickJoin_Then_Login()
    {
        Probe p = Guest();
        string uid = Net_ST.I.LOADTEXT("LOGIN_UID", "");
        // Quick join stores a 24-character uid under LOGIN_UID.
        Assert.Equal(24, uid.Length);
        // A new guest starts with 1000 gold and 3 hearts.
        Assert.Equal(1000, Net_ST.I.INVEN_GOLD);
        Assert.Equal(3, Net_ST.I.INVEN_HEART2);
        // 로그인 응답: 5번째 닉네임, 12번째 새 메일
        Ask(p, () => Net_ST.I.Call_PrivateValSet(p, "nick", "홍 길|동"), MSG_TYPE.VALUE_SET);
        MSG_paser msg = Ask(p, () => Net_ST.I.Call_Login(p, uid, "", "android_free"), MSG_TYPE.LOGIN);
        // Skips four tokens so the nickname is read as the fifth token, then skips six more so the
        // twelfth token, the new-mail value, reads 0.
        msg.Skip(4);
        // The nickname comes back unchanged, spaces and the bar included.
        Assert.Equal("홍 길|동", msg.NextToken());
        msg.Skip(6);
        Assert.Equal("0", msg.NextToken());
        Assert.Equal("홍 길|동", STD.I.m_myNick);
    }

    [Fact]
    public void SocialLogin_UnknownId()
    {
        Probe p = Connect();
        Net_ST.QueueObj result = new Net_ST.QueueObj();
        // The call only queues the request; Receive_Coroutine reads the reply into result.
        Net_ST.I.Call_SocialLogin(p, "google", "g-unknown", string.Empty, "android_free");
        p.StartCoroutine(Net_ST.I.Receive_Coroutine(p, result));
        Assert.True(TestGame.WaitUntil(() => result.m_isDone));
        Assert.NotEqual(Net_Util.ERROR_TYPE.NONE, result.IsError);
        Assert.Equal(MSG_TYPE.SERVER_MSG_NOT_FOUND_ID, result.m_netType);
    }

    [Fact]
    public void BlockUser_Read_By_DefaultEvent()
    {
        GameServer.GameServer server = TestServer.Start();
        Probe p = Connect(false);
        Assert.True(Run(p, Net_ST.I.QUICK_JOIN).IsSuccess);
        // Blocks the uid until a far date with a reason, so the next login is refused.
        server.Block(Net_ST.I.LOADTEXT("LOGIN_UID", ""), "2099-01-02-03-04", "cheating");
        Net_ST.QueueObj result = Run(p, Net_ST.I.QUICK_LOGIN);
        Assert.Equal(MSG_TYPE.SERVER_MSG_BLOCK_USER, result.m_netType);
        GameObject parent = new GameObject("PopupParent");
        parent.AddComponent<UIPanel>();
        // Default_Event builds the block popup under the given parent; its label carries the
        // reason text.
        STM.I.Default_Event(p, parent.transform, result.m_netType, result.m_msg_receive);
        Assert.Contains(parent.GetComponentsInChildren<UILabel>(true), l => l.text.Contains("사유 : cheating"));
    }

    [Fact]
    public void Server_Down_Gives_NotFound()
    {
        Probe p = Connect();
        // Exit drops the connection: the state becomes DISCONNECT, and the probe is told
        // SERVER_NOTFOUND.
        Net_ST.I.Exit();
        Assert.True(TestGame.WaitUntil(() => Net_ST.I.Get_State() == SOCKET_STATE.DISCONNECT));
        Assert.Equal(MSG_TYPE.SERVER_NOTFOUND, p.m_type);
        // Requests made after the disconnect are answered with the same SERVER_NOTFOUND.
        Ask(p, () => Net_ST.I.Call_PublicValue(p, "ver_and"), MSG_TYPE.SERVER_NOTFOUND);
    }
}
