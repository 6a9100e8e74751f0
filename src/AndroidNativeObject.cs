/*
 * Gets the Android install referrer string through a Java class and hands it to an optional
 * callback. The coroutine adds a one-shot handler and queues the Java call on the main thread,
 * passing this GameObject's name and receiving method so the native side can reply. It then yields
 * every frame until ReceiveInstallReferrerString runs the handler. On other platforms it delivers
 * null at once.
 */
using System;
using System.Collections;
using UnityEngine;

public class AndroidNativeObject : MonoBehaviour
{
    private Action<string> _onReceiveInstallReferrerAction;

    public IEnumerator ProcessRequestInstallReferrerString(Action<string> callbackAction = null)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            var isRequestEnd = false;
            var referrerString = string.Empty;
            // The lambda fills the locals that the wait loop below checks; += means an earlier
            // pending handler also fires on the same reply.
            _onReceiveInstallReferrerAction += p =>
            {
                isRequestEnd = true;
                referrerString = p;
            };

            G.App.ExecuteOnMainThread(() =>
            {
                var receiverClass = new AndroidJavaClass("com.pelnono.skeleton.androidnativelibrary.InstallReferrerReceiver");
                receiverClass.CallStatic("getReferrerString", gameObject.name, "ReceiveInstallReferrerString");
            });

            // The coroutine stays here until ReceiveInstallReferrerString is invoked, whether by
            // the native side or by another caller.
            while (!isRequestEnd)
            {
                yield return null;
            }

            if (callbackAction != null)
            {
                callbackAction(referrerString);
            }
        }
        else
        {
            // This flushes any handler still pending from an earlier request by giving it null.
            ReceiveInstallReferrerString(null);

            if (callbackAction != null)
            {
                callbackAction(null);
            }
        }
    }

    public void ReceiveInstallReferrerString(string referrerString)
    {
        if (_onReceiveInstallReferrerAction != null)
        {
            _onReceiveInstallReferrerAction(referrerString);
            // The handler is cleared after it runs, so each registration fires only once.
            _onReceiveInstallReferrerAction = null;
        }
    }
}
