// Stands in for the game's socket servers (matchmaking and match): the part both share. A TCP
// listener on 127.0.0.1; each client stream is cut into packets with the game's own
// Renvetra.IO.Transport framing (4-byte big-endian length, BufferReader + SplitBufferJoiner), each
// packet is a UtilData package of a ClientRequest {"RequestType", "Data"}, and each reply is a plain
// JSON SyncServerResponse {"Success", "Error", "RetType", "RetData"} framed by BufferWriter.
// Requests of all clients (and the servers' timers) are handled one at a time under Rooms' lock.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renvetra.IO.Transport;
using Renvetra.IO.Transport.Buffer;
using TELVILIO;

namespace GameServer.Sockets
{
    public abstract class SyncSocketServer
    {
        private readonly List<SyncConnection> _connections = new List<SyncConnection>();
        private TcpListener _listener;
        private Thread _acceptThread;

        protected SyncSocketServer(SyncRooms rooms)
        {
            Rooms = rooms ?? new SyncRooms();
            Log = Console.WriteLine;
        }

        /// <summary>Rooms and results shared by the matchmaking and the match server; its Lock guards all.</summary>
        public SyncRooms Rooms { get; private set; }

        public int Port { get; private set; }

        public Action<string> Log { get; set; }

        /// <summary>Listens on 127.0.0.1:port (0 picks a free port, read back from Port).</summary>
        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _acceptThread = new Thread(Accept) { IsBackground = true, Name = GetType().Name };
            _acceptThread.Start();
        }

        /// <summary>Stops listening and closes every client connection.</summary>
        public void Stop()
        {
            TcpListener listener = _listener;
            _listener = null;
            if (listener != null)
            {
                listener.Stop();
            }
            if (_acceptThread != null)
            {
                _acceptThread.Join(2000);
                _acceptThread = null;
            }
            SyncConnection[] open;
            lock (_connections)
            {
                open = _connections.ToArray();
                _connections.Clear();
            }
            foreach (SyncConnection connection in open)
            {
                connection.Close();
            }
            lock (Rooms.Lock)
            {
                OnStop();
            }
        }

        /// <summary>Handles one request (under Rooms.Lock). A ServerRefusal is answered Success=false.</summary>
        protected abstract void Handle(SyncConnection connection, string requestType, JToken data);

        /// <summary>The client's stream ended (under Rooms.Lock).</summary>
        protected abstract void OnDisconnected(SyncConnection connection);

        /// <summary>Drops timers and waiting state when the server stops (under Rooms.Lock).</summary>
        protected virtual void OnStop()
        {
        }

        /// <summary>A successful reply of type retType.</summary>
        protected void Reply(SyncConnection connection, string retType, JToken retData)
        {
            Send(connection, true, string.Empty, retType, retData);
        }

        protected void Send(SyncConnection connection, bool success, string error, string retType, JToken retData)
        {
            if (connection == null)
            {
                return;
            }
            JObject response = new JObject
            {
                { "Success", success },
                { "Error", error },
                { "RetType", retType },
                { "RetData", retData ?? new JObject() },
            };
            connection.Send(Encoding.UTF8.GetBytes(response.ToString(Formatting.None)));
        }

        private void Accept()
        {
            TcpListener listener = _listener;
            while (listener != null)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                SyncConnection connection = new SyncConnection(client);
                lock (_connections)
                {
                    _connections.Add(connection);
                }
                new Thread(() => Read(connection)) { IsBackground = true, Name = GetType().Name + " client" }.Start();
            }
        }

        private void Read(SyncConnection connection)
        {
            BufferReader reader = new BufferReader();
            SplitBufferJoiner joiner = new SplitBufferJoiner();
            byte[] buffer = new byte[8192];
            try
            {
                while (true)
                {
                    int count = connection.Stream.Read(buffer, 0, buffer.Length);
                    if (count <= 0)
                    {
                        break;
                    }
                    byte[] chunk = new byte[count];
                    System.Buffer.BlockCopy(buffer, 0, chunk, 0, count);
                    joiner.Join(ByteString.FromBytes(chunk));

                    ByteString payload;
                    while (joiner.TryTake(reader, out payload))
                    {
                        Dispatch(connection, payload);
                    }
                }
            }
            catch (Exception)
            {
                // a reset or a closed stream: the client has left
            }
            connection.Close();
            lock (_connections)
            {
                _connections.Remove(connection);
            }
            lock (Rooms.Lock)
            {
                OnDisconnected(connection);
            }
        }

        private void Dispatch(SyncConnection connection, ByteString payload)
        {
            string requestType = string.Empty;
            lock (Rooms.Lock)
            {
                try
                {
                    JObject request = JObject.Parse(UtilData.DecodeDataPackage(payload.ToString()));
                    requestType = (string)request["RequestType"] ?? string.Empty;
                    JToken data = request["Data"];
                    Handle(connection, requestType, data != null && data.Type == JTokenType.Null ? null : data);
                }
                catch (ServerRefusal refusal)
                {
                    Send(connection, false, refusal.Message, requestType, null);
                }
                catch (Exception e)
                {
                    Log(GetType().Name + ": request refused: " + e.Message);
                    Send(connection, false, "Bad request", requestType, null);
                }
            }
        }
    }

    /// <summary>A request the server turns down; the message is the reply's Error.</summary>
    public class ServerRefusal : Exception
    {
        public ServerRefusal(string message) : base(message)
        {
        }
    }
}
