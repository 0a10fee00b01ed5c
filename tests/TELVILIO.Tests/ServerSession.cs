using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace TELVILIO.Tests
{
    /// <summary>
    /// The game-server stand-in on a free port of 127.0.0.1, the game pointed at it, PlayerPrefs in
    /// a temporary file, and the loader scene (13) built as the game loads it. Tests derive from it.
    /// </summary>
    public abstract class ServerSession : IDisposable
    {
        private readonly string _prefs = Path.Combine(Path.GetTempPath(), "telvilio-" + Guid.NewGuid().ToString("N") + ".json");
        protected readonly GameServer.Server Server = new GameServer.Server();

        protected ServerSession()
        {
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", _prefs);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server.Start(port);
            Server.Log = s => { };
            // The tests' users are returning players, past the tutorial (a new user starts it).
            Server.Data.Content["NewUser"]["UserCharData"]["Tutorial"]["Progress"] = TutorialManager.FinalSection;
            Environment.SetEnvironmentVariable("TELVILIO_SERVER_URL", "http://127.0.0.1:" + port + "/");
            Restart();
        }

        public virtual void Dispose()
        {
            Server.Stop();
            File.Delete(_prefs);
        }

        /// <summary>As a new start of the game: a fresh world, singletons gone, the loader scene up.</summary>
        protected void Restart()
        {
            EngineLoop.Reset();
            UtilGeneral.DestroyInstance();
            RequestManager.GetInstance().Reset();
            RequestManager.GetInstance().SetUserSession(null, null);
            EngineLoop.RegisterScene(13, "loader", () => new GameObject("MainLoader").AddComponent<MainLoader>());
            MainLoader.SpawnLoader(null);
            Assert.True(EngineLoop.RunUntil(MainLoader.IsReady, 5f));
        }

        /// <summary>LoginManager's whole sequence; true when it reached its end.</summary>
        protected bool Login()
        {
            bool done = false;
            LoginManager.DoLoginSequence(() => done = true);
            EngineLoop.RunUntil(() => done, 20f);
            return done;
        }

        /// <summary>Sends a request and runs frames until its callback came.</summary>
        protected static bool Answered(Action<Action> send)
        {
            bool done = false;
            send(() => done = true);
            return EngineLoop.RunUntil(() => done, 10f);
        }

        /// <summary>A refused request: no callback, the error popup with the refusal's code.</summary>
        protected static void AssertRefused(Action<Action> send)
        {
            bool done = false;
            send(() => done = true);
            string expected = "Error Type: " + GameServer.Economy.Refused;
            Assert.True(EngineLoop.RunUntil(() => Popup().TextLabel.text == expected, 10f));
            Assert.False(done);
        }

        protected static PopupSystem Popup()
        {
            return (PopupSystem)typeof(MainLoader).GetField("SystemPopup", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MainLoader.Instance);
        }
    }
}
