// Test helper: a fresh start of the program as the host runs it (scene, frames, touch commands),
// against the stand-in server playing a script and answering web requests from files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public sealed class Harness : IDisposable
{
    // The login answer of stubs/GameServer/example/script.txt: uid 10001, nick 玩家10001.
    public const string LoginBlock = "on 1_1\nsend 1 1 b:0 i:10001 i:777 s36:玩家10001 b:1 l:10 i:1700000000 i:2130706433 i:3 i:2 l:0 b:0\n";
    // The loopback address of this run (MJ_TEST_HOST, default 127.0.0.1): runs side by side take others.
    public static readonly string Host = Environment.GetEnvironmentVariable("MJ_TEST_HOST") ?? "127.0.0.1";
    public static readonly string Version = "{\"result\":200,\"data\":{\"version\":\"1.0.0\",\"dversion\":\"1.0.0\",\"force\":\"0\",\"push\":\"0\",\"download\":\"\",\"domain\":\"" + Host + "\",\"port\":\"4000\"}}";

    public readonly string Data = Directory.CreateTempSubdirectory("mj-data").FullName;
    public readonly string WebDir = Directory.CreateTempSubdirectory("mj-web").FullName;
    public readonly List<string> Errors = new List<string>();
    public StandInServer Server;
    readonly Output output = new Output();

    // What the program prints (lines), from the network threads too: one writer at a time;
    // counts the messages the client has taken from the socket.
    sealed class Output : StringWriter
    {
        public int Decoded;

        public override void WriteLine(string line)
        {
            if (line != null && line.StartsWith("[log] DecodeMsg_"))
            {
                Interlocked.Increment(ref Decoded);
            }
            lock (this)
            {
                base.WriteLine(line);
            }
        }

        public override string ToString()
        {
            lock (this)
            {
                return base.ToString();
            }
        }
    }
    readonly TextWriter console = Console.Out;

    // script: the server's blocks beside the login; login: a stored visitor account logs in at start.
    // web: writes web answers that the start itself requests (h.Web calls), before the scene loads.
    public Harness(string script = "", bool login = true, string version = null, Action<Harness> web = null)
    {
        try
        {
            Start(script, login, version, web);
        }
        catch
        {
            Dispose();
            throw;
        }
    }

    void Start(string script, bool login, string version, Action<Harness> web)
    {
        EngineHost.Reset();
        FreshStatics();
        MessageManage.Clear();
        EngineHost.SetDataFolder(Data);
        EngineHost.Error += OnError;
        Web("Poker/Game/getVersionConfig.json", version ?? Version);
        // The hall asks for the leaderboard on every start: an empty one unless the test gives another.
        Web("Poker/Majiang/getRank.json", "{\"result\":\"200\",\"data\":[]}");
        web?.Invoke(this);
        string scriptPath = Path.Combine(Data, "script.txt");
        File.WriteAllText(scriptPath, LoginBlock + script);
        StandInServer.Address = System.Net.IPAddress.Parse(Host);
        Server = new StandInServer(4000, scriptPath, WebDir);
        Server.Start();
        GameConfig.currLoginHost = Host;
        if (login)
        {
            PlayerPrefs.SetString(Host + "_1_VISITORUID", "xxp-30000010001");
            PlayerPrefs.SetString(Host + "_1_VISITORPWD", "123456");
        }
        Console.SetOut(output);
        Scene.Load();
        if (login)
        {
            RunUntil(() => MessageLogic.CurrView == CurrGameView.Hall);
        }
        else
        {
            EngineHost.Tick();
        }
    }

    void OnError(string e)
    {
        lock (Errors)
        {
            Errors.Add(e);
        }
    }

    // A web answer: the file the stand-in server returns for this path.
    public void Web(string path, string text)
    {
        string file = Path.Combine(WebDir, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    // One host command (click, press, input, show); returns what it printed.
    public string Do(string line)
    {
        string[] words = line.Split(' ', 2);
        lock (output)
        {
            output.GetStringBuilder().Clear();
        }
        Program.Execute(words[0], words.Length > 1 ? words[1] : "");
        lock (output)
        {
            string said = output.ToString();
            output.GetStringBuilder().Clear();
            return said;
        }
    }

    // Paths as the host takes them ("Name#2": the second active sibling of that name).
    public GameObject Find(string path)
    {
        return Program.Find(path);
    }

    public bool Shown(string path)
    {
        GameObject go = Find(path);
        return go != null && go.activeInHierarchy;
    }

    public string Label(string path)
    {
        return Find(path).GetComponent<UILabel>().text;
    }

    // Waits until the label at the path is shown with the text.
    public void Shows(string path, string text)
    {
        RunUntil(() => Shown(path) && Label(path) == text);
    }

    // Frames in real time until the condition holds (the network answers on its own threads).
    public void RunUntil(Func<bool> done, double seconds = 10)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.UtcNow > end)
            {
                string log = output.ToString();
                throw new TimeoutException("condition not met in " + seconds + " s; log: " + log.Substring(Math.Max(0, log.Length - 3000)));
            }
            EngineHost.Tick();
            Thread.Sleep(5);
        }
    }

    // Frames without waiting: game time for animations and timers.
    public void Frames(float seconds)
    {
        EngineHost.RunFor(seconds);
    }

    // The payloads (hex) of every <cmd>_<scmd> the client has sent so far, in order.
    public List<string> SentAll(string cmd)
    {
        return Server.Received.Where(l => l == "recv " + cmd || l.StartsWith("recv " + cmd + " "))
            .Select(l => l.Substring(Math.Min(l.Length, 6 + cmd.Length))).ToList();
    }

    // Waits for the client to send <cmd>_<scmd> (n: its n-th, from 1); returns its payload hex (the last without n).
    public string Sent(string cmd, int n = 0)
    {
        List<string> all = null;
        RunUntil(() => (all = SentAll(cmd)).Count >= Math.Max(n, 1));
        return all[(n > 0 ? n : all.Count) - 1];
    }

    // Runs the action and waits for the next <cmd> the client sends; returns its payload hex.
    public string Sends(string cmd, Action act)
    {
        int before = SentAll(cmd).Count;
        act();
        return Sent(cmd, before + 1);
    }

    // No exception, nor a coroutine refused on an inactive object, was logged (other errors, e.g. a web
    // request without an answer file, may be).
    public void NoFaults()
    {
        lock (Errors)
        {
            Xunit.Assert.Equal("", string.Join("\n", Errors.Where(e => e.Contains("Exception") || e.Contains("inactive"))));
        }
    }

    // Every log line from now on (the engine, Android and ShareSDK stand-ins log the program's calls).
    public static List<string> Logs()
    {
        List<string> lines = new List<string>();
#pragma warning disable 618
        Application.RegisterLogCallback((text, stack, type) => { lock (lines) lines.Add(text); });
#pragma warning restore 618
        return lines;
    }

    // Whether a line logged holds every part.
    public static bool Logged(List<string> lines, params string[] parts)
    {
        lock (lines)
        {
            return lines.Any(l => parts.All(l.Contains));
        }
    }

    // Pushes one message in the script's send syntax and lets the client read it.
    public void Push(string sendLine)
    {
        int before = output.Decoded;
        Server.Send(sendLine);
        RunUntil(() => output.Decoded > before);
        EngineHost.Tick();
    }

    public static string Hex(string text, int size)
    {
        byte[] b = new byte[size];
        System.Text.Encoding.UTF8.GetBytes(text, 0, text.Length, b, 0);
        return Hex(b);
    }

    public static string Hex(byte[] b)
    {
        return Convert.ToHexString(b).ToLowerInvariant();
    }

    // A new process starts with the game's statics as their initialisers set them: clear every
    // static field of the game's own types, then run their static initialisers again.
    static void FreshStatics()
    {
        // The engine resets itself (EngineHost.Reset); the other stand-ins start as new too.
        foreach (Type t in typeof(MessageLogic).Assembly.GetTypes().Concat(typeof(UILabel).Assembly.GetTypes()))
        {
            if (t.ContainsGenericParameters || t.Namespace == "UnityEngine")
            {
                continue;
            }
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
            if (t.TypeInitializer != null)
            {
                // The runtime runs a static constructor once; its code is called here directly.
                unsafe
                {
                    ((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
                }
            }
        }
    }

    public void Dispose()
    {
        Console.SetOut(console);
        EngineHost.Error -= OnError;
        MessageManage.Clear();
        Server?.Dispose();
        EngineHost.Reset();
    }
}
