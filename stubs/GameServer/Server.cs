// Stands in for the game's server: the HTTP action server (POST <base>actionrequest.php with the
// form field "batchrequest") on 127.0.0.1. Packages are decoded and encoded with the game's own
// UtilData; each reply is the envelope RequestManager reads: { RetData, Error, RetType }.
// Login mode (RequestMode 1) runs one action; action mode (RequestMode 2) checks UserID + SessKey,
// runs the back-loaded actions ("Action", each ActId once) and then the front one ("ReqData").
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TELVILIO;

namespace GameServer
{
    public class Server
    {
        public const string ErrorNone = "#0";
        public const string ErrorMaintenance = "#2001";
        public const string ErrorBanned = "#2002";
        public const string ErrorSession = "#2003";
        public const string ErrorExpected = "#2004";
        public const string ErrorSystem = "#3001";

        private const int LoginMode = 1;
        private const int ActionMode = 2;

        private readonly object _lock = new object();
        private HttpListener _listener;
        private Thread _thread;

        public Server() : this(GameData.Load())
        {
        }

        public Server(GameData data)
        {
            Data = data;
            Users = new Dictionary<string, User>();
            LoginActions = new Dictionary<string, Func<ActionContext, JToken>>();
            Actions = new Dictionary<string, Func<ActionContext, JToken>>();
            Log = Console.WriteLine;
            Accounts.Register(this);
            HomeActions.Register(this);
            ShopActions.Register(this);
            MemberActions.Register(this);
            TacticActions.Register(this);
            GachaActions.Register(this);
            MatchActions.Register(this);
            MiscActions.Register(this);
        }

        /// <summary>The game data file's content (static and dynamic config, a new user's data).</summary>
        public GameData Data { get; private set; }

        /// <summary>Every user by UserID, in memory only.</summary>
        public Dictionary<string, User> Users { get; private set; }

        /// <summary>Handlers of login mode (no session) and of action mode, by ActType.</summary>
        public Dictionary<string, Func<ActionContext, JToken>> LoginActions { get; private set; }
        public Dictionary<string, Func<ActionContext, JToken>> Actions { get; private set; }

        /// <summary>While true every request is answered "#2001" (maintenance).</summary>
        public bool Maintenance { get; set; }

        public int Port { get; private set; }

        /// <summary>Held while a request is handled: whoever reads or changes the users from
        /// another thread (the match socket server, a test) takes it too.</summary>
        public object Lock { get { return _lock; } }

        public Action<string> Log { get; set; }

        /// <summary>Serves http://127.0.0.1:port/ on a background thread.</summary>
        public void Start(int port)
        {
            Port = port;
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
            _thread.Start();
        }

        public void Stop()
        {
            HttpListener listener = _listener;
            _listener = null;
            if (listener != null)
            {
                listener.Close();
            }
            if (_thread != null)
            {
                _thread.Join(2000);
                _thread = null;
            }
        }

        /// <summary>Drops the user's session: its next action request is answered "#2003".</summary>
        public void ExpireSession(string userID)
        {
            lock (_lock)
            {
                Users[userID].SessKey = null;
            }
        }

        /// <summary>Answers one batchrequest package with one reply package.</summary>
        public string Handle(string package)
        {
            lock (_lock)
            {
                JObject reply;
                try
                {
                    reply = Maintenance ? Envelope(new JObject(), ErrorMaintenance, string.Empty) : Dispatch(JObject.Parse(UtilData.DecodeDataPackage(package)));
                }
                catch (Exception e)
                {
                    Log("request refused: " + e.Message);
                    reply = Envelope(new JObject(), ErrorSystem, string.Empty);
                }
                return UtilData.CreateDataPackage(reply.ToString(Formatting.None));
            }
        }

        private void Serve()
        {
            HttpListener listener = _listener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext http;
                try
                {
                    http = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                try
                {
                    Answer(http);
                }
                catch (Exception e)
                {
                    Log("connection failed: " + e.Message);
                }
            }
        }

        private void Answer(HttpListenerContext http)
        {
            HttpListenerRequest request = http.Request;
            HttpListenerResponse response = http.Response;
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string package = request.HttpMethod == "POST" ? HttpUtility.ParseQueryString(body)["batchrequest"] : null;
            if (!request.Url.AbsolutePath.EndsWith("/actionrequest.php", StringComparison.Ordinal) || package == null)
            {
                response.StatusCode = 404;
                response.Close();
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(Handle(package));
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private JObject Dispatch(JObject container)
        {
            JToken data = container["StringRequestData"];
            if (data != null && data.Type == JTokenType.String)
            {
                data = JToken.Parse((string)data);
            }
            int mode = (int)container["RequestMode"];
            if (mode == LoginMode)
            {
                return Run(LoginActions, null, data, true);
            }
            if (mode != ActionMode)
            {
                throw new InvalidDataException("RequestMode " + mode);
            }

            User user;
            string userID = (string)data["UserID"];
            string sessKey = (string)data["SessKey"];
            if (userID == null || !Users.TryGetValue(userID, out user) || user.SessKey == null || user.SessKey != sessKey)
            {
                return Envelope(new JObject(), ErrorSession, string.Empty);
            }

            JArray back = data["Action"] as JArray;
            if (back != null)
            {
                foreach (JToken single in back)
                {
                    JObject backReply = Run(Actions, user, single, false);
                    if ((string)backReply["Error"] != ErrorNone)
                    {
                        return backReply;
                    }
                }
            }
            JToken front = data["ReqData"];
            if (front == null || front.Type == JTokenType.Null)
            {
                return Envelope(new JObject(), ErrorNone, string.Empty);
            }
            return Run(Actions, user, front, true);
        }

        private JObject Run(Dictionary<string, Func<ActionContext, JToken>> handlers, User user, JToken single, bool isFront)
        {
            ActionContext context = new ActionContext(this, user, single);
            if (user != null && context.ActId != null && !user.DoneActIds.Add(context.ActId))
            {
                return Envelope(new JObject(), ErrorNone, context.ActType); // a retried batch: done before
            }

            Func<ActionContext, JToken> handler;
            if (context.ActType == null || !handlers.TryGetValue(context.ActType, out handler))
            {
                Log("unknown action " + context.ActType + (isFront ? "" : " (back)") + ": answered {}");
                return Envelope(new JObject(), ErrorNone, context.ActType ?? string.Empty);
            }
            try
            {
                return Envelope(handler(context) ?? new JObject(), ErrorNone, context.ActType);
            }
            catch (ServerError e)
            {
                JToken reason = e.RetData == null || e.RetData.Type != JTokenType.Object ? null : e.RetData["Reason"];
                Log(context.ActType + " refused (" + e.Code + ")" + (reason == null ? string.Empty : ": " + reason));
                if (user != null && context.ActId != null)
                {
                    user.DoneActIds.Remove(context.ActId);
                }
                return Envelope(e.RetData ?? new JObject(), e.Code, context.ActType);
            }
        }

        private static JObject Envelope(JToken retData, string error, string retType)
        {
            return new JObject
            {
                { "RetData", retData },
                { "Error", error },
                { "RetType", retType },
            };
        }

        /// <summary>Unix seconds of the server's clock (ServerTime; every timestamp the client sees).</summary>
        public static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }

    /// <summary>One action of a request: who sent it, its type and data.</summary>
    public class ActionContext
    {
        public ActionContext(Server server, User user, JToken single)
        {
            Server = server;
            User = user;
            ActType = (string)single["ActType"];
            ActId = (string)single["ActId"];
            ActData = single["ActData"] as JObject ?? new JObject();
        }

        public Server Server { get; private set; }
        public User User { get; private set; }
        public string ActType { get; private set; }
        public string ActId { get; private set; }
        public JObject ActData { get; private set; }
    }

    /// <summary>Thrown by a handler to answer with an error code (and, for "#2004", a RetData object).</summary>
    public class ServerError : Exception
    {
        public ServerError(string code, JToken retData = null) : base(code)
        {
            Code = code;
            RetData = retData;
        }

        public string Code { get; private set; }
        public JToken RetData { get; private set; }
    }
}
