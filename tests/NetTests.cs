using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Net_ST against the in-process game server, one test a request family.
public class NetTests
{
    public class Probe : MonoBehaviour, MonoBehaviour_Event
    {
        public MSG_TYPE m_type = MSG_TYPE.NONE;
        public MSG_paser m_msg;
        public void Event(MSG_TYPE _msg_type, MSG_paser _msg) { m_type = _msg_type; m_msg = _msg; }
    }

    static Probe Connect(bool fresh = true)
    {
        if (fresh) TestServer.Start();
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("net-test").FullName);
        PlayerPrefs.Reload();
        Probe p = new GameObject("probe").AddComponent<Probe>();
        Net_ST.I.Connect(false, p);
        Assert.True(TestGame.WaitUntil(() => Net_ST.I.IsConnect()));
        return p;
    }

    static MSG_paser Ask(Probe p, Action call, MSG_TYPE expect)
    {
        p.m_type = MSG_TYPE.NONE;
        call();
        Assert.True(TestGame.WaitUntil(() => p.m_type != MSG_TYPE.NONE));
        Assert.Equal(expect, p.m_type);
        return p.m_msg;
    }

    static Net_ST.QueueObj Run(Probe p, Func<Action<Net_ST.QueueObj>, IEnumerator> co)
    {
        Net_ST.QueueObj result = null;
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
    public void CiScene_Checks_Version_Then_Joins_As_Guest()
    {
        TestServer.Start();
        Net_ST.I.INVEN_GOLD = 0;
        STD.I.m_server_app_ver = 0;
        TestGame.Start("CiScene");
        // 로그인 응답이 재화를 채운다
        Assert.True(TestGame.WaitUntil(() => Net_ST.I.LOADTEXT("LOGIN_UID", "").Length == 24 && Net_ST.I.INVEN_GOLD == 1000));
        Assert.Equal(1, STD.I.m_server_app_ver);
        Assert.True(TestGame.WaitUntil(() => GameObject.Find("SceneCi") == null));
    }

    [Fact]
    public void PublicValue_Version()
    {
        Probe p = Connect();
        MSG_paser msg = Ask(p, () => Net_ST.I.Call_PublicValue(p, "ver_and"), MSG_TYPE.PUBLIC_VALUE);
        Assert.Equal("ver_and", msg.NextToken());
        Assert.Equal("1", msg.NextToken());
        Assert.Equal("", msg.NextToken());
        msg = Ask(p, () => Net_ST.I.Call_PublicValue(p, "event_urls|small"), MSG_TYPE.PUBLIC_VALUE);
        Assert.Equal("event_urls", msg.NextToken());
    }

    [Fact]
    public void QuickJoin_Then_Login()
    {
        Probe p = Guest();
        string uid = Net_ST.I.LOADTEXT("LOGIN_UID", "");
        Assert.Equal(24, uid.Length);
        Assert.Equal(1000, Net_ST.I.INVEN_GOLD);
        Assert.Equal(3, Net_ST.I.INVEN_HEART2);
        // 로그인 응답: 5번째 닉네임, 12번째 새 메일
        Ask(p, () => Net_ST.I.Call_PrivateValSet(p, "nick", "홍 길|동"), MSG_TYPE.VALUE_SET);
        MSG_paser msg = Ask(p, () => Net_ST.I.Call_Login(p, uid, "", "android_free"), MSG_TYPE.LOGIN);
        msg.Skip(4);
        Assert.Equal("홍 길|동", msg.NextToken());
        msg.Skip(6);
        Assert.Equal("0", msg.NextToken());
        Assert.Equal("홍 길|동", STD.I.m_myNick);
    }

    [Fact]
    public void PrivateValue_Set_Get_Add()
    {
        Probe p = Connect();
        Ask(p, () => Net_ST.I.Call_PrivateValGet(p, "EpisodeData"), MSG_TYPE.SERVER_MSG_LOGIN_FIRST);
        p = Guest();
        Ask(p, () => Net_ST.I.Call_PrivateValSet(p, "EpisodeData", "{\"a\":1}"), MSG_TYPE.VALUE_SET);
        Assert.Equal("{\"a\":1}", Ask(p, () => Net_ST.I.Call_PrivateValGet(p, "EpisodeData"), MSG_TYPE.VALUE_GET).NextToken());
        Assert.Equal("", Ask(p, () => Net_ST.I.Call_PrivateValGet(p, "mission_daily"), MSG_TYPE.VALUE_GET).NextToken());

        // Receive_Coroutine 은 Event 대신 결과를 채운다
        Net_ST.QueueObj result = new Net_ST.QueueObj();
        p.m_type = MSG_TYPE.NONE;
        Net_ST.I.Clear_Coroutine(p);
        Net_ST.I.Call_PrivateValAdd(p, "heart2", -1);
        p.StartCoroutine(Net_ST.I.Receive_Coroutine(p, result));
        Assert.True(TestGame.WaitUntil(() => result.m_isDone));
        Assert.Equal(Net_Util.ERROR_TYPE.NONE, result.IsError);
        Assert.Equal(MSG_TYPE.NONE, p.m_type);
        Assert.Equal(2, Net_ST.I.INVEN_HEART2);
        Ask(p, () => Net_ST.I.Call_PrivateValAdd(p, "heart2", -5), MSG_TYPE.SERVER_MSG_FAIL);
    }

    [Fact]
    public void Inven_DB_Now_Buy_Sell()
    {
        Probe p = Guest();
        Assert.Equal("ok", Ask(p, () => Net_ST.I.Call_InvenDB(p), MSG_TYPE.INVEN_DB).NextToken());
        Assert.Equal(100, (int)Net_ST.I.DIC_JSON_PRICE_DB[101]["buy_gold"]);
        Assert.Equal("ok", Ask(p, () => Net_ST.I.Call_InvenNow(p), MSG_TYPE.INVEN_NOW).NextToken());
        Assert.Equal(1, InvenHelper.GetItemCount(101));     // 첫날 출석 보상

        InvenHelper.BuyItem(101, 3, p);
        Assert.True(TestGame.WaitUntil(() => p.m_type == MSG_TYPE.INVEN_BUY));
        Assert.Equal("ok", p.m_msg.NextToken());
        Assert.Equal(4, InvenHelper.GetItemCount(101));
        Assert.Equal(700, Net_ST.I.INVEN_GOLD);
        Assert.Equal("gold", Ask(p, () => Net_ST.I.Call_InvenBuy(p, "102:10"), MSG_TYPE.INVEN_BUY).NextToken());

        Assert.Equal("ok", Ask(p, () => Net_ST.I.Call_InvenSell(p, "101:2"), MSG_TYPE.INVEN_SELL).NextToken());
        Assert.Equal(2, InvenHelper.GetItemCount(101));
        Assert.Equal(800, Net_ST.I.INVEN_GOLD);
        Assert.Equal("fail", Ask(p, () => Net_ST.I.Call_InvenSell(p, "101:3"), MSG_TYPE.INVEN_SELL).NextToken());
    }

    // 각 쿠폰 응답은 PopupTests.Coupon_Outcomes 가 쿠폰 팝업으로 본다; 여기는 다른 계정이 쓴 1회용 쿠폰
    [Fact]
    public void Coupon_OneTimeCode_UsedByAnotherAccount()
    {
        Probe p = Guest();
        Func<string, MSG_paser> use = code => Ask(p, () => Net_ST.I.Call_UseCoupon(p, Net_ST.I.CPC(" " + code + " \n")), MSG_TYPE.COUPON);
        Assert.Equal("success", use("GIFT0001").NextToken());
        p = Guest(false);
        Assert.Equal("used", use("GIFT0001").NextToken());
    }

    [Fact]
    public void SocialLogin_UnknownId()
    {
        Probe p = Connect();
        Net_ST.QueueObj result = new Net_ST.QueueObj();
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
        server.Block(Net_ST.I.LOADTEXT("LOGIN_UID", ""), "2099-01-02-03-04", "cheating");
        Net_ST.QueueObj result = Run(p, Net_ST.I.QUICK_LOGIN);
        Assert.Equal(MSG_TYPE.SERVER_MSG_BLOCK_USER, result.m_netType);
        GameObject parent = new GameObject("PopupParent");
        parent.AddComponent<UIPanel>();
        STM.I.Default_Event(p, parent.transform, result.m_netType, result.m_msg_receive);
        Assert.Contains(parent.GetComponentsInChildren<UILabel>(true), l => l.text.Contains("사유 : cheating"));
    }

    [Fact]
    public void OffSave_OffLoad_Gem()
    {
        Connect();
        bool saved = false;
        Net_ST.I.INVEN_GEM = 5;
        IEnumerator save = Net_ST.I.OFF_Save(new Dictionary<string, string> { { "gem", "42" } }, () => saved = true);
        while (save.MoveNext()) { }
        Assert.True(saved);
        Assert.Equal(42, Net_ST.I.INVEN_GEM);
        Dictionary<string, string> data = new Dictionary<string, string> { { "gem", "0" }, { "nick", "def" } };
        IEnumerator load = Net_ST.I.OFF_Load(data, null);
        while (load.MoveNext()) { }
        Assert.Equal("42", data["gem"]);
        Assert.Equal("def", data["nick"]);
    }

    [Fact]
    public void Server_Down_Gives_NotFound()
    {
        Probe p = Connect();
        Net_ST.I.Exit();
        Assert.True(TestGame.WaitUntil(() => Net_ST.I.Get_State() == SOCKET_STATE.DISCONNECT));
        Assert.Equal(MSG_TYPE.SERVER_NOTFOUND, p.m_type);
        Ask(p, () => Net_ST.I.Call_PublicValue(p, "ver_and"), MSG_TYPE.SERVER_NOTFOUND);
    }
}
