/*
 * Feeds console commands into the engine loop. A background thread copies standard input into a
 * blocking queue, and the main loop takes at most one command and then advances one frame.
 * Builders are found by reflection, so a scene is registered only when its class exists. Run
 * parses the commands, Dump prints the active object tree with selected component values, and
 * Child and Path are the shared helpers for creating and naming objects.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using UnityEngine;

// The start: plays Unity's part. Registers the scene builders, loads the first scene, runs frames at 50 per second
// and, between frames, the commands read from standard input.
public static class Program
{
    /// <summary>
    /// These arrays are parallel: the class named at index i builds the scene named at the same
    /// index, so both must keep the same order and length.
    /// </summary>
    static readonly string[] s_scenes = { "CiScene", "MainScene", "game_scene", "MainTestScene" };
    static readonly string[] s_builders = { "CiSceneBuilder", "MainSceneBuilder", "GameSceneBuilder", "MainTestSceneBuilder" };

    public static int Main(string[] args)
    {
        RegisterScenes();
        // With no argument, the first scene is CiScene.
        Engine.LoadScene(args.Length > 0 ? args[0] : "CiScene");
        BlockingCollection<string> commands = new BlockingCollection<string>();
        // The reader only adds lines and marks the queue complete at end of input; as a background
        // thread, it does not keep the process alive once Main returns.
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.CompleteAdding();
        });
        reader.IsBackground = true;
        reader.Start();
        while (!Engine.QuitRequested)
        {
            string line;
            // This waits up to 20 ms for a command, and a frame still ticks after each command.
            // The loop ends on quit, when the engine asks to quit, or at end of input once the
            // queue is empty.
            if (commands.TryTake(out line, 20))
            {
                if (!Run(line.Trim())) break;
            }
            else if (commands.IsCompleted) break;
            Engine.Tick();
        }
        return 0;
    }

    // Each scene builder (host/<Scene>.cs) that exists, found by name.
    public static void RegisterScenes()
    {
        for (int i = 0; i < s_scenes.Length; i++)
        {
            Type t = typeof(Program).Assembly.GetType(s_builders[i]);
            // A missing builder class, or one without a public static Build, is skipped, and that
            // scene is not registered.
            MethodInfo build = t == null ? null : t.GetMethod("Build", BindingFlags.Public | BindingFlags.Static);
            if (build != null) Engine.RegisterScene(s_scenes[i], (Action)Delegate.CreateDelegate(typeof(Action), build));
        }
    }

    public static bool Run(string line)
    {
        // The line is split at the first space only, so 'click UI Root/Buttons/Show_Shop' gives
        // 'click' and 'UI Root/Buttons/Show_Shop', spaces kept.
        string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "frames":
                // This runs N frames of 0.02 s each with no real waiting and stops early if a
                // frame asks to quit; a value that is not a number throws from int.Parse.
                for (int i = int.Parse(arg); i > 0 && !Engine.QuitRequested; i--) Engine.Tick(0.02f);
                break;
            case "wait":
                // InvariantCulture makes '1.5' parse the same way on any locale, and these frames
                // follow real time at about one every 20 ms.
                DateTime end = DateTime.UtcNow.AddSeconds(double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                while (DateTime.UtcNow < end && !Engine.QuitRequested)
                {
                    Engine.Tick();
                    Thread.Sleep(20);
                }
                break;
            case "click":
                // GameObject.Find sees only active objects. A click goes through when the collider
                // is enabled or absent, and SendMessage calls OnClick on every script of the
                // object.
                GameObject go = GameObject.Find(arg);
                Collider box = go == null ? null : go.GetComponent<Collider>();
                if (go == null) Console.WriteLine("click: no active object '" + arg + "'");
                else if (box != null && !box.enabled) Console.WriteLine("click: '" + arg + "' has its collider disabled");
                else go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                break;
            case "key":
                // Key names are case-insensitive, so 'escape' parses as KeyCode.Escape.
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                break;
            case "touch":
                Engine.Touch(int.Parse(arg));
                break;
            case "type":
                // the path may hold spaces ("UI Root/..."): the longest head that names an input is the path
                string path = arg, text = "";
                Component input;
                while (true)
                {
                    GameObject field = GameObject.Find(path);
                    input = field == null ? null : field.GetComponent("UIInput");
                    // Trace for 'type UI Root/Input hi there': first the text becomes there and
                    // the path UI Root/Input hi, then the text becomes hi there and the path UI
                    // Root/Input, which is found, so the value becomes hi there.
                    int sp = path.LastIndexOf(' ');
                    if (input != null || sp < 0) break;
                    text = arg.Substring(sp + 1);
                    path = path.Substring(0, sp);
                }
                if (input == null) Console.WriteLine("type: no UIInput at '" + arg + "'");
                else input.GetType().GetProperty("value").SetValue(input, text);
                break;
            case "dump":
                // Dump starts from each root and skips inactive subtrees entirely.
                foreach (GameObject root in Engine.Roots) Dump(root, 0);
                break;
            case "scene":
                Engine.LoadScene(arg);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: frames N, wait SECONDS, click PATH, key KEY, touch FINGERS, type PATH TEXT, dump, scene NAME, quit");
                break;
        }
        return true;
    }

    // One line per active object: its path, then what an NGUI widget or animation on it shows.
    public static void Dump(GameObject go, int depth)
    {
        if (!go.activeInHierarchy) return;
        string line = new string(' ', depth * 2) + Path(go.transform);
        // Each pair gives a component type name and its members, separated by spaces. A member is
        // read as a property, then as a field, then as a parameterless method such as GetFrameNum.
        // A missing member prints empty, and strings are quoted.
        foreach (var (type, members) in new[] { ("UILabel", "text"), ("UISprite", "spriteName"), ("UIInput", "value"), ("UIToggle", "value"), ("UITexture", "mainTexture"), ("Text", "text"), ("AF_SPRITE_ANI", "m_visual_id GetFrameNum"), ("AudioSource", "clip isPlaying") })
        {
            Component c = go.GetComponent(type);
            if (c == null) continue;
            line += "  [" + type;
            foreach (string member in members.Split(' '))
            {
                PropertyInfo p = c.GetType().GetProperty(member);
                FieldInfo f = p != null ? null : c.GetType().GetField(member);
                object v = p != null ? p.GetValue(c) : f != null ? f.GetValue(c) : c.GetType().GetMethod(member, Type.EmptyTypes)?.Invoke(c, null);
                line += " " + member + "=" + (v is string ? "\"" + v + "\"" : v);
            }
            line += "]";
        }
        Console.WriteLine(line);
        // Each child is printed on its own line, indented two more spaces than its parent.
        for (int i = 0; i < go.transform.childCount; i++) Dump(go.transform.GetChild(i).gameObject, depth + 1);
    }

    // A new child object of parent, on its layer (the scene builders' one helper).
    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.layer = parent.layer;
        // With worldPositionStays false, the new object's local position stays at zero, so any
        // localPosition set later is relative to the parent.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// The recursion builds paths such as UI Root/Map/Player from the root down.
    /// </summary>
    static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
}
