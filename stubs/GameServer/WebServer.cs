// Stand-in for the game's web servers: HTTPS on ports 443, 800, 850 and 9089 of StandInServer.Address with a
// self-signed certificate made at start; a request for <path> answers the file <dir>/<path> (or
// <path>.json), else 404. One request per connection (Connection: close).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

internal sealed class WebServer : IDisposable
{
    private static readonly int[] Ports = { 443, 800, 850, 9089 };

    private readonly string dir;
    private readonly Action<string> log;
    private readonly List<TcpListener> listeners = new List<TcpListener>();
    private X509Certificate2 certificate;
    private volatile bool disposed;

    public WebServer(string dir, Action<string> log)
    {
        this.dir = dir;
        this.log = log;
    }

    public void Start()
    {
        ECDsa key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        CertificateRequest request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256);
        SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
        names.AddIpAddress(IPAddress.Loopback);
        names.AddDnsName("localhost");
        request.CertificateExtensions.Add(names.Build());
        certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
        foreach (int port in Ports)
        {
            TcpListener listener = new TcpListener(StandInServer.Address, port);
            listener.Start();
            listeners.Add(listener);
            StandInServer.StartThread(() => AcceptLoop(listener, port));
            StandInServer.Log("listen https " + StandInServer.Address + ":" + port + " from " + Path.GetFullPath(dir));
        }
    }

    public void Dispose()
    {
        disposed = true;
        foreach (TcpListener listener in listeners)
        {
            listener.Stop();
        }
    }

    private void AcceptLoop(TcpListener listener, int port)
    {
        try
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                StandInServer.StartThread(() => Answer(client, port));
            }
        }
        catch (Exception e)
        {
            if (!disposed)
            {
                StandInServer.Log("https accept error: " + e.Message);
            }
        }
    }

    private void Answer(TcpClient client, int port)
    {
        try
        {
            using (client)
            using (SslStream ssl = new SslStream(client.GetStream()))
            {
                ssl.AuthenticateAsServer(certificate);
                string[] head = ReadHead(ssl).Split("\r\n");
                string[] first = head[0].Split(' ');
                int length = 0;
                foreach (string header in head)
                {
                    if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                    {
                        length = int.Parse(header.Substring(15).Trim());
                    }
                }
                byte[] body = new byte[length];
                ssl.ReadExactly(body);
                string target = first[1];
                int q = target.IndexOf('?');
                string path = q < 0 ? target : target.Substring(0, q);
                string query = q < 0 ? "" : target.Substring(q + 1);
                log("https " + port + " " + first[0] + " " + path + " query=" + query + " form=" + Encoding.UTF8.GetString(body));

                string file = Path.Combine(dir, Uri.UnescapeDataString(path).TrimStart('/'));
                if (!File.Exists(file))
                {
                    file += ".json";
                }
                byte[] content = File.Exists(file) ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("not found");
                string status = File.Exists(file) ? "200 OK" : "404 Not Found";
                string type = file.EndsWith(".json") ? "application/json; charset=utf-8" : "application/octet-stream";
                byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type
                    + "\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
                ssl.Write(reply);
                ssl.Write(content);
                ssl.Flush();
            }
        }
        catch (Exception e)
        {
            StandInServer.Log("https " + port + " error: " + e.Message);
        }
    }

    private static string ReadHead(Stream stream)
    {
        List<byte> bytes = new List<byte>();
        while (bytes.Count < 4 || bytes[bytes.Count - 4] != '\r' || bytes[bytes.Count - 3] != '\n'
               || bytes[bytes.Count - 2] != '\r' || bytes[bytes.Count - 1] != '\n')
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                throw new EndOfStreamException("connection closed inside the request head");
            }
            bytes.Add((byte)b);
        }
        return Encoding.UTF8.GetString(bytes.ToArray(), 0, bytes.Count - 4);
    }
}
