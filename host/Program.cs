// The start: loads the scene, runs frames about 30 times a second and takes typed commands on
// standard input as a touch screen would (click, press, input, show, wait, quit).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
    static float waitUntil;

    public static int Main(string[] args)
    {
        string server = "127.0.0.1";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--server")
            {
                server = args[++i];
            }
            else if (args[i] == "--data")
            {
                EngineHost.SetDataFolder(args[++i]);
            }
        }
        GameConfig.currLoginHost = server;
        Scene.Load();

        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                commands.Add(line);
            }
            commands.Add("quit");
        });
        reader.IsBackground = true;
        reader.Start();

        var clock = Stopwatch.StartNew();
        double next = 0;
        while (true)
        {
            while (Time.time >= waitUntil && commands.TryTake(out string line))
            {
                string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    Console.Out.Flush();
                    Environment.Exit(0);
                }
                Execute(words[0], words.Length > 1 ? words[1] : "");
            }
            EngineHost.Tick();
            next += EngineHost.FrameTime;
            double sleep = next - clock.Elapsed.TotalSeconds;
            if (sleep > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }
        }
    }

    public static void Execute(string command, string rest)
    {
        try
        {
            switch (command)
            {
                case "click":
                    {
                        GameObject go = Touch(rest);
                        if (go != null)
                        {
                            UIEventListener.Get(go).onClick?.Invoke(go);
                            UIToggle toggle = Existing<UIToggle>(go);
                            if (toggle != null)
                            {
                                toggle.OnClick();
                            }
                        }
                        break;
                    }
                case "press":
                    {
                        int cut = rest.LastIndexOf(' ');
                        GameObject go = Touch(rest.Substring(0, Math.Max(cut, 0)));
                        if (go != null)
                        {
                            UIEventListener.Get(go).onPress?.Invoke(go, bool.Parse(rest.Substring(cut + 1)));
                        }
                        break;
                    }
                case "input":
                    {
                        // Paths may hold spaces ("UI Root"): the path is the shortest prefix that finds an object.
                        int cut = -1;
                        do
                        {
                            cut = rest.IndexOf(' ', cut + 1);
                        }
                        while (cut >= 0 && GameObject.Find(rest.Substring(0, cut)) == null);
                        string path = cut < 0 ? rest : rest.Substring(0, cut);
                        GameObject go = Touch(path);
                        if (go != null)
                        {
                            UIInput input = go.GetComponent<UIInput>();
                            input.value = cut < 0 ? "" : rest.Substring(cut + 1);
                            UIInput.current = input;
                            EventDelegate.Execute(input.onSubmit);
                            UIInput.current = null;
                        }
                        break;
                    }
                case "wait":
                    waitUntil = Time.time + float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "show":
                    foreach (GameObject root in EngineHost.Roots)
                    {
                        Show(root.transform, root.name, rest);
                    }
                    break;
                default:
                    Console.WriteLine("unknown command: " + command);
                    break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(command + " " + rest + ": " + e);
        }
    }

    // The object a touch lands on: an active object whose collider (if any) is enabled, as NGUI requires.
    static GameObject Touch(string path)
    {
        GameObject go = GameObject.Find(path);
        Collider collider = go != null ? Existing<Collider>(go) : null;
        if (go == null || collider != null && !collider.enabled)
        {
            Console.WriteLine("no touchable object: " + path);
            return null;
        }
        UICamera.hoveredObject = go;
        return go;
    }

    // GetComponent would add a missing component; this only looks.
    static T Existing<T>(GameObject go) where T : class
    {
        foreach (T c in go.GetComponentsInChildren<T>())
        {
            if (((Component)(object)c).gameObject == go)
            {
                return c;
            }
        }
        return null;
    }

    // Prints every active object at or under the path, one per line, with its label text or sprite name.
    static void Show(Transform t, string path, string under)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        bool inside = under.Length == 0 || path == under || path.StartsWith(under + "/");
        if (!inside && !under.StartsWith(path + "/"))
        {
            return;
        }
        if (inside)
        {
            UILabel label = Existing<UILabel>(t.gameObject);
            UISprite sprite = Existing<UISprite>(t.gameObject);
            Console.WriteLine(path + (label != null ? " \"" + label.text + "\"" : "") + (sprite != null ? " [" + sprite.spriteName + "]" : ""));
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            Show(child, path + "/" + child.name, under);
        }
    }
}
