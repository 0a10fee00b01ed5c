// Stands in for the game's server: starts the action server on 127.0.0.1 at the port given on the
// command line (default 8080) and serves until Enter or Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer [port]");
                return 2;
            }

            Server server = new Server();
            server.Start(port);
            Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/ (TELVILIO_SERVER_URL)");

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            if (!Console.IsInputRedirected)
            {
                new Thread(() => { Console.ReadLine(); stop.Set(); }) { IsBackground = true }.Start();
            }
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }
}
