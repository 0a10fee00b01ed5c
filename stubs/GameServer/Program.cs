// Stands in for the game's server: starts the action server on 127.0.0.1 at the port given on the
// command line (default 8080), then the matchmaking and match socket servers at the next two
// (defaults 12005 and 12000), sharing their rooms with the action server, and serves until Enter
// or Ctrl+C.
using System;
using System.Threading;
using GameServer.Sockets;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8080;
            int mmPort = MatchmakingServer.DefaultPort;
            int matchPort = MatchServer.DefaultPort;
            if ((args.Length > 0 && !int.TryParse(args[0], out port)) || (args.Length > 1 && !int.TryParse(args[1], out mmPort))
                || (args.Length > 2 && !int.TryParse(args[2], out matchPort)))
            {
                Console.Error.WriteLine("usage: GameServer [port [matchmakingPort [matchPort]]]");
                return 2;
            }

            Server server = new Server();
            server.Start(port);
            SyncRooms rooms = new SyncRooms();
            MatchActions.UseSyncRooms(server, rooms);
            MatchmakingServer matchmaking = new MatchmakingServer(rooms);
            matchmaking.Start(mmPort);
            MatchServer match = new MatchServer(rooms, room => MatchActions.CreateSyncMatchData(server, room));
            match.Start(matchPort);
            Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/ (TELVILIO_SERVER_URL), matchmaking on "
                + matchmaking.Port + ", match on " + match.Port);

            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            if (!Console.IsInputRedirected)
            {
                new Thread(() => { Console.ReadLine(); stop.Set(); }) { IsBackground = true }.Start();
            }
            stop.WaitOne();
            match.Stop();
            matchmaking.Stop();
            server.Stop();
            return 0;
        }
    }
}
