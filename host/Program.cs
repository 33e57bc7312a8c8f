// The start: loads the scene, runs frames about 30 times a second and takes typed commands on
// standard input as a touch screen would (click, press, drag, input, slide, show, wait, quit), with
// what the phone's own side delivers (native, voice).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Com.Yunva.Im.Sdk.Protocol;
using UnityEngine;
using YunvaIM;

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
                        bool down = bool.Parse(rest.Substring(cut + 1));
                        GameObject go = cut < 0 ? null : Touch(rest.Substring(0, cut));
                        UIEventListener.BoolDelegate onPress = go != null ? Existing<UIEventListener>(go)?.onPress : null;
                        if (onPress != null)
                        {
                            onPress(go, down);
                        }
                        else if (cut < 0 || go != null)
                        {
                            Finger(down ? TouchPhase.Began : TouchPhase.Ended, go);
                        }
                        break;
                    }
                case "drag":
                    {
                        GameObject go = rest.Length > 0 ? Touch(rest) : null;
                        if (rest.Length == 0 || go != null)
                        {
                            Finger(TouchPhase.Moved, go);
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
                        while (cut >= 0 && Find(rest.Substring(0, cut)) == null);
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
                case "slide":
                    {
                        int cut = rest.LastIndexOf(' ');
                        GameObject go = Touch(rest.Substring(0, Math.Max(cut, 0)));
                        if (go != null)
                        {
                            go.GetComponent<UISlider>().value = float.Parse(rest.Substring(cut + 1), System.Globalization.CultureInfo.InvariantCulture);
                        }
                        break;
                    }
                case "native":
                    {
                        // As the phone's UnitySendMessage: the method of that name on the native bridge's object,
                        // whatever its access.
                        string[] words = rest.Split(' ', 2);
                        GameObject go = GameObject.Find("UnityReciveMsg");
                        bool found = false;
                        foreach (MonoBehaviour c in go.GetComponentsInChildren<MonoBehaviour>().Where(c => c.gameObject == go))
                        {
                            MethodInfo method = c.GetType().GetMethod(words[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, new[] { typeof(string) });
                            method?.Invoke(c, new object[] { words.Length > 1 ? words[1] : "" });
                            found |= method != null;
                        }
                        if (!found)
                        {
                            Console.WriteLine("no such method on UnityReciveMsg: " + words[0]);
                        }
                        break;
                    }
                case "voice":
                    {
                        // The voice service's notify of a clip in the room: the sender's uid, its length in ms, its URL.
                        string[] words = rest.Split(' ');
                        EventListenerManager.Invoke(ProtocolEnum.IM_CHANNEL_MESSAGE_NOTIFY, new ImChannelMessageNotify
                        {
                            messageType = MessageType.NORMAL_TYPE, ext1 = words[0], voiceDuration = int.Parse(words[1]), messageBody = words[2]
                        });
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

    // One frame of the finger on the object (none: on the table above the hand). Hand tiles lie along
    // the screen's bottom edge (TouchManager takes the bottom 104 px for the hand), the rest higher up.
    static void Finger(TouchPhase phase, GameObject go)
    {
        UICamera.hoveredObject = go;
        bool onHand = go != null && go.tag == "MyPai";
        EngineHost.Finger(phase, new Vector2(Screen.width / 2f, onHand ? 52f : Screen.height / 2f));
    }

    // GameObject.Find, where a path segment "Name#N" is the N-th active object of that name among its siblings.
    public static GameObject Find(string path)
    {
        if (!path.Contains('#'))
        {
            return GameObject.Find(path);
        }
        Transform at = null;
        foreach (string part in path.Split('/'))
        {
            int cut = part.LastIndexOf('#');
            int n = cut > 0 ? int.Parse(part.Substring(cut + 1)) : 1;
            string name = cut > 0 ? part.Substring(0, cut) : part;
            var siblings = at == null ? EngineHost.Roots.Select(g => g.transform) : Enumerable.Range(0, at.childCount).Select(at.GetChild);
            at = siblings.Where(t => t.name == name && t.gameObject.activeSelf).Skip(n - 1).FirstOrDefault();
            if (at == null)
            {
                return null;
            }
        }
        return at.gameObject;
    }

    // The object a touch lands on: an active object whose collider (if any) is enabled, as NGUI requires.
    static GameObject Touch(string path)
    {
        GameObject go = Find(path);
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

    // Prints every active object at or under the path, one per line, with its label text, sprite name or
    // face texture (a tile's {value}).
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
            Texture face = Existing<MeshRenderer>(t.gameObject)?.material.mainTexture;
            Console.WriteLine(path + (label != null ? " \"" + label.text + "\"" : "") + (sprite != null ? " [" + sprite.spriteName + "]" : "") + (face != null ? " {" + face.name + "}" : ""));
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            // The second and later active children of one name get "#N", so the path can be typed back.
            int n = Enumerable.Range(0, i).Count(k => t.GetChild(k).name == child.name && t.GetChild(k).gameObject.activeSelf) + 1;
            Show(child, path + "/" + child.name + (n > 1 ? "#" + n : ""), under);
        }
    }
}
