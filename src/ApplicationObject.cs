/*
 * Runs code on Unity's main thread and watches network reachability. Any thread may enqueue
 * actions into a static concurrent queue, which Update drains each frame. Update then raises
 * OnInternetReachabilityChanged whenever reachability differs from the last value seen. Awake logs
 * and clears stored crash reports and records the starting reachability.
 */
using System;
using System.Collections.Concurrent;
using UnityEngine;

public class ApplicationObject : MonoBehaviour
{
    private static readonly ConcurrentQueue<Action> ExecuteOnMainThreadQueue = new ConcurrentQueue<Action>();

    private NetworkReachability _lastNetworkReachability;

    public void ExecuteOnMainThread(Action action)
    {
        ExecuteOnMainThreadQueue.Enqueue(action);
    }

    private void Update()
    {
        Action action;
        // The loop keeps dequeuing until the queue is empty, so actions queued during the drain
        // also run this frame.
        while (ExecuteOnMainThreadQueue.TryDequeue(out action))
        {
            action();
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
        // Recording the baseline here means the first Update raises no event unless reachability
        // has changed.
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

            // Removing the reports stops the same crashes from being logged again on the next
            // launch.
            CrashReport.RemoveAll();
        }
    }
}
