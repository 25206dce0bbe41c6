// Stands in for the game server of Magnate: runs GameServer on 127.0.0.1 at the port of the
// environment variable MAGNATE_PORT (default 5080) until it is killed or its standard input closes.
using System;
using System.Threading;

namespace MagnateServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5080;
            string text = Environment.GetEnvironmentVariable("MAGNATE_PORT");
            if (!string.IsNullOrEmpty(text) && !int.TryParse(text, out port))
            {
                Console.Error.WriteLine("MAGNATE_PORT is not a port number: " + text);
                return 2;
            }
            GameServer server;
            try
            {
                server = GameServer.Start(port);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Cannot start the game server on port " + port + ": " + e.Message);
                return 1;
            }
            Console.WriteLine("Magnate game server on " + server.BaseUrl + " (data: " + server.DataFolder + ")");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            if (!StdinIsDevNull())
            {
                var reader = new Thread(() =>
                {
                    try { while (Console.In.ReadLine() != null) { } } catch (Exception) { }
                    stop.Set();
                }) { IsBackground = true };
                reader.Start();
            }
            stop.Wait();
            server.Stop();
            return 0;
        }

        // Started in the background of a script (stdin /dev/null), it runs until killed.
        static bool StdinIsDevNull()
        {
            try
            {
                var info = new System.IO.FileInfo("/proc/self/fd/0");
                return info.Exists && info.LinkTarget == "/dev/null";
            }
            catch (Exception) { return false; }
        }
    }
}
