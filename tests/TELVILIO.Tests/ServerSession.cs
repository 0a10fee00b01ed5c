using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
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
            Environment.SetEnvironmentVariable("TELVILIO_SERVER_URL", "http://127.0.0.1:" + port + "/");
            Restart();
        }

        public virtual void Dispose()
        {
            // The world ends with the test, so what its objects save as they go goes to its own prefs.
            EngineLoop.Reset();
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

        /// <summary>The start as the player runs it, up to the home screen, open (its first
        /// popups may still be showing).</summary>
        protected static HomeScreen StartToHome()
        {
            EngineLoop.Reset();
            Player.Scenes.Register();
            SceneManager.LoadScene(0);
            return Open<HomeScreen>(() => { });
        }

        /// <summary>Runs change, then frames until T is the screen and the transition has opened it.</summary>
        protected static T Open<T>(Action change) where T : BaseScreen
        {
            change();
            FieldInfo transition = typeof(MainLoader).GetField("_transition", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() != null && BaseScreen.GetBaseInstance() is T
                && !((ScreenTransition)transition.GetValue(MainLoader.Instance)).General.TransitionClosed, 30f));
            EngineLoop.RunFor(0.1f);
            return (T)BaseScreen.GetBaseInstance();
        }

        /// <summary>A tap on the button: its pop tween, then its OnFinished handlers.</summary>
        protected static void Tap(ButtonTELVILIO button)
        {
            Assert.True(button.isEnabled && button.gameObject.activeInHierarchy);
            button.SendMessage("OnClick");
            EngineLoop.RunFor(0.2f);
        }

        /// <summary>The part that the scene wired to a private field of owner.</summary>
        protected static T Part<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>The first active T of the current screen's scene (the screen and its popups), or null.</summary>
        protected static T Shown<T>() where T : Component
        {
            BaseScreen screen = BaseScreen.GetBaseInstance();
            return screen == null ? null : screen.SceneData.GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<T>()).FirstOrDefault();
        }

        protected static PopupSystem Popup()
        {
            return (PopupSystem)typeof(MainLoader).GetField("SystemPopup", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MainLoader.Instance);
        }
    }
}
