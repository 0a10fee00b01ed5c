// Stands in for the game's socket servers (matchmaking and match): one client's connection. Sends
// are framed by the game's BufferWriter (4-byte big-endian length, then the payload).
using System;
using System.Net.Sockets;
using Renvetra.IO.Transport;
using Renvetra.IO.Transport.Buffer;

namespace GameServer.Sockets
{
    public class SyncConnection
    {
        private readonly object _sendLock = new object();
        private readonly TcpClient _client;
        private readonly BufferWriter _writer = new BufferWriter(8192);

        public SyncConnection(TcpClient client)
        {
            _client = client;
            _client.NoDelay = true;
            Stream = client.GetStream();
        }

        public NetworkStream Stream { get; private set; }

        public bool IsClosed { get; private set; }

        /// <summary>The user this connection speaks for, once a request named one.</summary>
        public string UserID { get; set; }

        /// <summary>Sends one framed packet; a closed or broken connection drops it.</summary>
        public void Send(byte[] payload)
        {
            lock (_sendLock)
            {
                if (IsClosed)
                {
                    return;
                }
                try
                {
                    byte[] frame = _writer.Wrap(ByteString.FromBytes(payload)).ToArray();
                    Stream.Write(frame, 0, frame.Length);
                }
                catch (Exception)
                {
                    Close();
                }
            }
        }

        public void Close()
        {
            IsClosed = true;
            try
            {
                _client.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
