// Stand-in for the game's servers: command line. Options --port <tcp port> (default 4000),
// --script <file>, --web <folder> (no HTTPS without it). Each line typed on standard input that
// starts with "send" is sent to the connected client.
using System;
using System.Threading;

internal static class Program
{
    private static int Main(string[] args)
    {
        int port = 4000;
        string script = null;
        string web = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[i + 1]); break;
                case "--script": script = args[i + 1]; break;
                case "--web": web = args[i + 1]; break;
                default:
                    Console.Error.WriteLine("usage: GameServer [--port 4000] [--script <file>] [--web <folder>]");
                    return 2;
            }
        }
        using (StandInServer server = new StandInServer(port, script, web))
        {
            server.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (line.Trim().StartsWith("send"))
                    {
                        server.Send(line);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            // Standard input closed (run in the background): serve until the process is stopped.
            Thread.Sleep(Timeout.Infinite);
        }
        return 0;
    }
}
