/*
 * Tests the transport layer at the byte level: RequestManager's encoded HTTP packages and
 * MatchmakingSocketController's framed TCP traffic. Answer binds an HttpListener to a free
 * loopback port, points TELVILIO_SERVER_URL at it and serves one request, recording the
 * batchrequest field and replying with what the given function builds. The socket tests share one
 * TcpListener on a port the OS picks. Connect starts it, lets the controller connect and returns
 * the accepted server-side socket, which tests write frames to or read frames from with
 * BufferWriter, SplitBufferJoiner and BufferReader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;
using Renvetra.IO.Transport;
using Renvetra.IO.Transport.Buffer;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// RequestManager's packages against an HTTP listener of the test's own on 127.0.0.1, and the
    /// matchmaking socket controller against a plain TcpListener speaking the game's framing.
    /// </summary>
    public class TransportAndPackageTests : ServerSession
    {
        /// <summary>
        /// Port 0 lets the OS choose a free port; Connect reads it back from LocalEndpoint.
        /// </summary>
        private readonly TcpListener _socketServer = new TcpListener(IPAddress.Loopback, 0);

        public override void Dispose()
        {
            // Runs for every test, including those that never started the listener.
            _socketServer.Stop();
            base.Dispose();
        }

        /// <summary>Points RequestManager at a listener that answers one batchrequest; the package sent lands in sent[0].</summary>
        private static HttpListener Answer(Func<string, string> reply, List<string> sent)
        {
            // A throwaway listener on port 0 finds a free port, then is stopped so HttpListener
            // can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            HttpListener http = new HttpListener();
            http.Prefixes.Add(url);
            http.Start();
            Environment.SetEnvironmentVariable("TELVILIO_SERVER_URL", url);
            // Only one context is awaited, so the listener answers a single request per test.
            http.GetContextAsync().ContinueWith(t =>
            {
                // The body is form-encoded; ParseQueryString URL-decodes the batchrequest value,
                // giving the package as the client built it.
                string package = HttpUtility.ParseQueryString(new StreamReader(t.Result.Request.InputStream).ReadToEnd())["batchrequest"];
                sent.Add(package);
                byte[] bytes = Encoding.UTF8.GetBytes(reply(package));
                t.Result.Response.OutputStream.Write(bytes, 0, bytes.Length);
                // Closing the response completes the reply so the client's callback can run.
                t.Result.Response.Close();
            });
            return http;
        }

        private static RequestManager.BaseRequestData LoginRequest()
        {
            LoginRequestHandler.LoginData actData = new LoginRequestHandler.LoginData { UserID = "user-1", GeneratedPasswd = "pw-1", ForceLogin = true };
            return new RequestManager.BaseRequestData("login_standard", actData);
        }

        [Fact]
        public void RequestPackageDecodesBackToTheRequest()
        {
            var sent = new List<string>();
            string sessKey = null;
            RequestManager.BaseRequestData request = LoginRequest();
            // The reply is built with CreateDataPackage, carrying SessKey sess-9 and Error #0.
            using (Answer(p => UtilData.CreateDataPackage("{\"RetData\":{\"SessKey\":\"sess-9\"},\"Error\":\"#0\"}"), sent))
            {
                // The callback sets sessKey, so the wait below ends only when a decoded reply
                // reaches it.
                RequestManager.GetInstance().LoginRequest<LoginRequestHandler.BaseLoginResponseData>(request, r => sessKey = r.SessKey);
                Assert.True(EngineLoop.RunUntil(() => sessKey != null, 10f));
            }

            // The raw package must not show the action name; decoding it must give RequestMode 1
            // and the request itself.
            Assert.DoesNotContain("login_standard", sent[0]);
            JObject decoded = JObject.Parse(UtilData.DecodeDataPackage(sent[0]));
            Assert.Equal(1, (int)decoded["RequestMode"]);
            // DeepEquals compares the request serialized to JSON with the decoded copy, field for
            // field.
            Assert.True(JToken.DeepEquals(JToken.FromObject(request), decoded["StringRequestData"]));
            Assert.Equal("sess-9", sessKey);
        }

        [Fact]
        public void TamperedReplyIsRefused()
        {
            // Another reply's content under a genuine signature: it decrypts, only the signature tells.
            byte[] bytes = Convert.FromBase64String(UtilData.CreateDataPackage("{\"RetData\":{\"SessKey\":\"forged\"},\"Error\":\"#0\"}"));
            // Only the first 32 bytes are replaced with a second package's; the rest of the forged
            // package stays as it was.
            Array.Copy(Convert.FromBase64String(UtilData.CreateDataPackage("{\"RetData\":{},\"Error\":\"#0\"}")), bytes, 32);
            string tampered = Convert.ToBase64String(bytes);
            Assert.Throws<CryptographicException>(() => UtilData.DecodeDataPackage(tampered));

            // RequestManager should turn the same failure into error #9001 and never call back.
            bool answered = false;
            using (Answer(p => tampered, new List<string>()))
            {
                RequestManager.GetInstance().LoginRequest<JObject>(LoginRequest(), r => answered = true);
                Assert.True(EngineLoop.RunUntil(() => Popup().TextLabel.text == "Error Type: #9001", 10f));
            }
            Assert.False(answered);
        }

        private MatchmakingSocketController Connect(out Socket server)
        {
            _socketServer.Start();
            var controller = new MatchmakingSocketController("127.0.0.1", ((IPEndPoint)_socketServer.LocalEndpoint).Port);
            bool connected = false;
            // The assert after AcceptSocket expects this callback to have reported success by
            // then.
            controller.Connect(ok => connected = ok);
            server = _socketServer.AcceptSocket();
            // NoDelay sends each small write at once, so split pieces arrive separately; the
            // 5-second receive timeout keeps a lost frame from hanging the test.
            server.NoDelay = true;
            server.ReceiveTimeout = 5000;
            Assert.True(connected);
            return controller;
        }

        [Fact]
        public void ReplySplitAcrossReadsReachesTheHandlerWhole()
        {
            Socket server;
            MatchmakingSocketController controller = Connect(out server);
            string reply = "{\"Success\":true,\"RetType\":\"MatchAssigned\",\"RetData\":{\"MatchmakingResultData\":{\"RoomID\":\"room-7\",\"IsPairedBot\":false}}}";
            byte[] frame = new BufferWriter(16).Wrap(ByteString.FromBytes(Encoding.UTF8.GetBytes(reply))).ToArray();
            // Cuts split the frame into 2 bytes, 28 bytes and the rest, checking the room ID
            // before each send.
            int[] cuts = { 0, 2, 30, frame.Length };
            for (int i = 1; i < cuts.Length; i++)
            {
                Thread.Sleep(100);
                controller.Update();
                // The room ID stays empty until the last piece arrives: a partial frame must not
                // reach the handler.
                Assert.Equal(string.Empty, controller.MatchedRoomID);
                server.Send(frame, cuts[i - 1], cuts[i] - cuts[i - 1], SocketFlags.None);
            }
            // Polls up to 500 times, 10 ms apart, for the whole frame to be handled.
            for (int i = 0; i < 500 && controller.MatchedRoomID == string.Empty; i++)
            {
                Thread.Sleep(10);
                controller.Update();
            }
            controller.Disconnect(null);
            server.Close();

            Assert.Equal("room-7", controller.MatchedRoomID);
            Assert.False(controller.IsPlayingBot);
        }

        [Fact]
        public void RequestsSentTogetherReachTheServerAsWholePackages()
        {
            Socket server;
            MatchmakingSocketController controller = Connect(out server);
            for (int turn = 1; turn <= 3; turn++)
            {
                // Three pings, turns 1 to 3, are queued before a single Update sends them.
                controller.EnqueueOutgoingData(ClientRequest.CreateDataSocket(ClientRequest.CreatePingRequest(turn, 0f)));
            }
            controller.Update();

            var received = new List<JObject>();
            var reader = new BufferReader();
            var joiner = new SplitBufferJoiner();
            var buffer = new byte[4096];
            // A read may hold several packages or part of one; the joiner collects bytes and
            // TryTake yields each complete payload.
            while (received.Count < 3)
            {
                int count = server.Receive(buffer);
                Assert.True(count > 0);
                joiner.Join(ByteString.FromBytes(new ArraySegment<byte>(buffer, 0, count).ToArray()));
                ByteString payload;
                while (joiner.TryTake(reader, out payload))
                {
                    received.Add(JObject.Parse(UtilData.DecodeDataPackage(payload.ToString())));
                }
            }
            controller.Disconnect(null);
            server.Close();

            // Turns in order 1, 2, 3 show the queue is sent first-in, first-out.
            Assert.Equal(new[] { 1, 2, 3 }, received.ConvertAll(request => (int)request["Data"]["Turn"]));
        }
    }
}
