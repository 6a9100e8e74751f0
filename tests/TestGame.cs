using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Runs the game as the host does, for the tests: a fresh engine and save folder, a scene, frames.
public static class TestGame
{
    static bool s_registered;

    public static void Start(string scene)
    {
        Engine.Reset();
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        if (!s_registered) Program.RegisterScenes();
        s_registered = true;
        Engine.LoadScene(scene);
        Engine.Tick(0.02f);
    }

    public static void Frames(int n, float step = 0.02f)
    {
        for (int i = 0; i < n; i++) Engine.Tick(step);
    }

    // Ticks frames until cond holds; real time passes so socket replies can come in.
    public static bool WaitUntil(Func<bool> cond, float seconds = 10)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!cond())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Engine.Tick(0.02f);
            Thread.Sleep(5);
        }
        return true;
    }

    public static void Click(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) throw new InvalidOperationException("no active object '" + path + "'");
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
