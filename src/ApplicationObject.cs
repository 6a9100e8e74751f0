using System;
using System.Collections.Generic;
using UnityEngine;

public class ApplicationObject : MonoBehaviour
{
    private static readonly Queue<Action> ExecuteOnMainThreadQueue = new Queue<Action>();

    private NetworkReachability _lastNetworkReachability;

    public void ExecuteOnMainThread(Action action)
    {
        ExecuteOnMainThreadQueue.Enqueue(action);
    }

    private void Update()
    {
        while (ExecuteOnMainThreadQueue.Count > 0)
        {
            ExecuteOnMainThreadQueue.Dequeue()();
        }

        var reachability = Application.internetReachability;
        if (_lastNetworkReachability != reachability)
        {
            G.EventSystem.Trigger(new OnInternetReachabilityChanged { State = reachability });
            _lastNetworkReachability = reachability;
        }
    }

    private void Awake()
    {
        CheckUnityCrash();
        _lastNetworkReachability = Application.internetReachability;
    }

    private void CheckUnityCrash()
    {
        if (CrashReport.lastReport != null)
        {
            foreach (var report in CrashReport.reports)
            {
                Debug.LogWarning("UnityCrashReport || " + report);
            }

            CrashReport.RemoveAll();
        }
    }
}
