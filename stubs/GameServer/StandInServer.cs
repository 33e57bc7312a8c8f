// Stand-in for the game's servers: it does no game logic, it plays a script. TCP messages use the
// client's MessageDate framing (16-byte little-endian header: cmd u16, scmd u16, size u16, order u16,
// uid i32, token i32, then size payload bytes); the HTTPS side (WebServer.cs) answers files from a folder.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class StandInServer : IDisposable
{
    private readonly int tcpPort;
    private readonly string scriptPath;
    private readonly string webDir;
    private readonly Dictionary<string, List<string>> blocks = new Dictionary<string, List<string>>();
    private readonly List<TcpClient> clients = new List<TcpClient>();
    private readonly List<string> received = new List<string>();
    private readonly List<string> requests = new List<string>();
    private TcpListener listener;
    private WebServer web;
    private readonly object sendLock = new object();
    private ushort order;
    private volatile bool disposed;

    // The loopback address listened on (any of 127.0.0.0/8, so runs side by side don't clash).
    public static IPAddress Address = IPAddress.Loopback;

    // scriptPath: script file, or null for none; webDir: folder the HTTPS ports answer from, or null for no HTTPS.
    public StandInServer(int tcpPort, string scriptPath, string webDir)
    {
        this.tcpPort = tcpPort;
        this.scriptPath = scriptPath;
        this.webDir = webDir;
    }

    // Every `recv <cmd>_<scmd> <payload hex>` line so far (a copy).
    public List<string> Received
    {
        get { lock (received) return new List<string>(received); }
    }

    // Every `https <port> <method> <path> query=<query> form=<body>` line so far (a copy).
    public List<string> Requests
    {
        get { lock (requests) return new List<string>(requests); }
    }

    // Reads the script (a bad line throws here), then listens.
    public void Start()
    {
        if (scriptPath != null)
        {
            LoadScript(File.ReadAllLines(scriptPath));
        }
        listener = new TcpListener(Address, tcpPort);
        listener.Start();
        StartThread(AcceptLoop);
        Log("listen tcp " + Address + ":" + tcpPort);
        if (webDir != null)
        {
            web = new WebServer(webDir, line =>
            {
                lock (requests) requests.Add(line);
                Log(line);
            });
            web.Start();
        }
    }

    // Sends one message, written as a script `send …` line, to every connected client.
    public void Send(string sendLine)
    {
        byte[] frame = Encode(sendLine);
        TcpClient[] now;
        lock (clients) now = clients.ToArray();
        if (now.Length == 0)
        {
            throw new InvalidOperationException("no client is connected");
        }
        foreach (TcpClient client in now)
        {
            Write(client, frame, sendLine);
        }
    }

    public void Dispose()
    {
        disposed = true;
        listener?.Stop();
        web?.Dispose();
        lock (clients)
        {
            foreach (TcpClient client in clients)
            {
                client.Close();
            }
            clients.Clear();
        }
    }

    internal static void Log(string line)
    {
        Console.WriteLine(line);
    }

    internal static void StartThread(ThreadStart run)
    {
        Thread thread = new Thread(run);
        thread.IsBackground = true;
        thread.Start();
    }

    private void LoadScript(string[] lines)
    {
        List<string> block = null;
        foreach (string raw in lines)
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (line.StartsWith("on "))
            {
                string key = line.Substring(3).Trim();
                if (!blocks.TryGetValue(key, out block))
                {
                    block = blocks[key] = new List<string>();
                }
                continue;
            }
            if (block == null)
            {
                throw new FormatException("script: line outside an 'on' block: " + line);
            }
            Encode(line);
            block.Add(line);
        }
    }

    private void AcceptLoop()
    {
        try
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                StartThread(() => Serve(client));
            }
        }
        catch (Exception e)
        {
            if (!disposed)
            {
                Log("tcp accept error: " + e.Message);
            }
        }
    }

    private void Serve(TcpClient client)
    {
        lock (clients)
        {
            if (disposed)
            {
                client.Close();
                return;
            }
            clients.Add(client);
        }
        Log("connect " + client.Client.RemoteEndPoint);
        try
        {
            Run("connect", client);
            NetworkStream stream = client.GetStream();
            byte[] head = new byte[16];
            while (stream.ReadAtLeast(head, 16, false) == 16)
            {
                byte[] payload = new byte[BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(4))];
                if (stream.ReadAtLeast(payload, payload.Length, false) < payload.Length)
                {
                    break;
                }
                string key = BinaryPrimitives.ReadUInt16LittleEndian(head) + "_" + BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(2));
                string line = ("recv " + key + " " + Convert.ToHexString(payload).ToLowerInvariant()).TrimEnd();
                lock (received) received.Add(line);
                Log(line);
                Run(key, client);
            }
        }
        catch (Exception e)
        {
            if (!disposed)
            {
                Log("tcp error: " + e.Message);
            }
        }
        lock (clients) clients.Remove(client);
        client.Close();
        Log("disconnect");
    }

    private void Run(string key, TcpClient client)
    {
        List<string> block;
        if (blocks.TryGetValue(key, out block))
        {
            foreach (string line in block)
            {
                Write(client, Encode(line), line);
            }
        }
    }

    private void Write(TcpClient client, byte[] frame, string line)
    {
        lock (sendLock)
        {
            BinaryPrimitives.WriteUInt16LittleEndian(frame.AsSpan(6), order++);
            client.GetStream().Write(frame, 0, frame.Length);
        }
        Log(line);
    }

    // `send <cmd> <scmd> <field> …`, fields b:<byte> h:<int16> i:<int32> l:<int64>
    // s<N>:<text> (UTF-8 NUL-padded to N bytes; "quotes" keep spaces); `#` starts a comment.
    // Returns the whole frame with uid and token 0.
    internal static byte[] Encode(string line)
    {
        List<string> words = Words(line);
        if (words.Count < 3 || words[0] != "send")
        {
            throw new FormatException("script: expected 'send <cmd> <scmd> <field> …': " + line);
        }
        MemoryStream body = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(body);
        writer.Write(ushort.Parse(words[1]));
        writer.Write(ushort.Parse(words[2]));
        writer.Write((ushort)0);
        writer.Write((ushort)0);
        writer.Write(0);
        writer.Write(0);
        for (int i = 3; i < words.Count; i++)
        {
            string word = words[i];
            int colon = word.IndexOf(':');
            string type = colon > 0 ? word.Substring(0, colon) : "";
            string value = word.Substring(colon + 1);
            int width;
            if (type == "b")
            {
                writer.Write(byte.Parse(value));
            }
            else if (type == "h")
            {
                writer.Write(short.Parse(value));
            }
            else if (type == "i")
            {
                writer.Write(int.Parse(value));
            }
            else if (type == "l")
            {
                writer.Write(long.Parse(value));
            }
            else if (type.StartsWith("s") && int.TryParse(type.Substring(1), out width))
            {
                byte[] text = Encoding.UTF8.GetBytes(value);
                if (text.Length > width)
                {
                    throw new FormatException("script: text longer than " + width + " bytes: " + word);
                }
                writer.Write(text);
                writer.Write(new byte[width - text.Length]);
            }
            else
            {
                throw new FormatException("script: unknown field '" + word + "' in: " + line);
            }
        }
        byte[] frame = body.ToArray();
        BinaryPrimitives.WriteUInt16LittleEndian(frame.AsSpan(4), (ushort)(frame.Length - 16));
        return frame;
    }

    private static List<string> Words(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = new StringBuilder();
        bool quoted = false;
        bool any = false;
        foreach (char c in line)
        {
            if (c == '"')
            {
                quoted = !quoted;
                any = true;
            }
            else if (!quoted && c == '#' && !any)
            {
                break;
            }
            else if (!quoted && char.IsWhiteSpace(c))
            {
                if (any)
                {
                    words.Add(word.ToString());
                    word.Clear();
                    any = false;
                }
            }
            else
            {
                word.Append(c);
                any = true;
            }
        }
        if (any)
        {
            words.Add(word.ToString());
        }
        return words;
    }
}
