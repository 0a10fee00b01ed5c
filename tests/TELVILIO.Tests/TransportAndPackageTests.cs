using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Renvetra.IO.Transport;
using Renvetra.IO.Transport.Buffer;
using Renvetra.IO.Transport.Sockets;
using TELVILIO;
using Xunit;

namespace TELVILIO.Tests
{
    // RequestManager and SocketController don't compile yet: these go through the same UtilData
    // calls RequestManager makes and through the TcpTransportAgent that SocketController holds.
    public class TransportAndPackageTests
    {
        private const string ActionRequest =
            "{\"RequestMode\":2,\"StringRequestData\":{\"Action\":[],\"ReqData\":{\"ActId\":\"a-1\",\"Timestamp\":100,\"ActData\":{\"IncSession\":0,\"SessionTime\":0},\"ActType\":\"profile.load\"},\"UserID\":\"user-1\",\"SessKey\":\"sess-1\"}}";

        [Fact]
        public void ActionRequestPackageDecodesBackToTheRequest()
        {
            string package = UtilData.CreateDataPackage(ActionRequest);
            Assert.DoesNotContain("profile.load", package);
            Assert.Equal(ActionRequest, UtilData.DecodeDataPackage(package));
        }

        [Fact]
        public void TamperedPackageIsRefused()
        {
            byte[] bytes = Convert.FromBase64String(UtilData.CreateDataPackage(ActionRequest));
            bytes[bytes.Length - 1] ^= 1;
            Assert.Throws<CryptographicException>(() => UtilData.DecodeDataPackage(Convert.ToBase64String(bytes)));
        }

        private static TcpTransportAgent Connect(TcpListener listener, out Socket server)
        {
            var agent = new TcpTransportAgent(65536, 8192);
            agent.HostEndPoint = (IPEndPoint)listener.LocalEndpoint;
            agent.Connect();
            server = listener.AcceptSocket();
            return agent;
        }

        [Fact]
        public void ReplySplitAcrossReadsArrivesAsOnePacket()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Socket server;
            TcpTransportAgent agent = Connect(listener, out server);
            var packets = new List<string>();
            agent.OnPacketReceived += packet => { lock (packets) packets.Add(packet.Payload.ToString()); };

            string reply = "{\"Success\":true,\"RetType\":\"MatchAssigned\",\"RetData\":{\"MatchmakingResultData\":{\"RoomID\":\"room-7\",\"IsPairedBot\":false}}}";
            byte[] frame = new BufferWriter(16).Wrap(ByteString.FromBytes(Encoding.UTF8.GetBytes(reply))).ToArray();
            server.NoDelay = true;
            int[] cuts = { 0, 2, 30, frame.Length };
            for (int i = 1; i < cuts.Length; i++)
            {
                Thread.Sleep(100);
                lock (packets) Assert.Empty(packets);
                server.Send(frame, cuts[i - 1], cuts[i] - cuts[i - 1], SocketFlags.None);
            }
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < 5000 && packets.Count == 0)
            {
                Thread.Sleep(10);
            }
            agent.Disconnect();
            server.Close();
            listener.Stop();

            Assert.Equal(new[] { reply }, packets);
        }

        [Fact]
        public void RequestsSentTogetherReachTheServerAsWholePackages()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Socket server;
            TcpTransportAgent agent = Connect(listener, out server);
            for (int turn = 1; turn <= 3; turn++)
            {
                agent.WrapAndSend(UtilData.CreateDataSocket("{\"RequestType\":\"Ping\",\"Data\":{\"Turn\":" + turn + "}}"));
            }

            var received = new List<JObject>();
            var reader = new BufferReader();
            var joiner = new SplitBufferJoiner();
            var buffer = new byte[4096];
            server.ReceiveTimeout = 5000;
            while (received.Count < 3)
            {
                int count = server.Receive(buffer);
                Assert.True(count > 0);
                var chunk = new byte[count];
                Array.Copy(buffer, chunk, count);
                joiner.Join(ByteString.FromBytes(chunk));
                ByteString payload;
                while (joiner.TryTake(reader, out payload))
                {
                    received.Add(JObject.Parse(UtilData.DecodeDataPackage(payload.ToString())));
                }
            }
            agent.Disconnect();
            server.Close();
            listener.Stop();

            Assert.Equal(new[] { 1, 2, 3 }, received.ConvertAll(request => (int)request["Data"]["Turn"]));
        }
    }
}
