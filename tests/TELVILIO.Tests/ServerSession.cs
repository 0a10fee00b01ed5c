using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Newtonsoft.Json.Linq;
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

        /// <summary>The one user's details on the server.</summary>
        protected JObject Details { get { return Server.Users.Values.Single().Details; } }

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
            // The world ends with the test, so what its objects save as they go goes to its own prefs.
            EngineLoop.Reset();
            Server.Stop();
            File.Delete(_prefs);
        }

        /// <summary>As a new start of the game: a fresh world, singletons gone, the loader scene up.</summary>
        protected void Restart()
        {
            Fresh();
            EngineLoop.RegisterScene(13, "loader", () => new GameObject("MainLoader").AddComponent<MainLoader>());
            MainLoader.SpawnLoader(null);
            Assert.True(EngineLoop.RunUntil(MainLoader.IsReady, 5f));
        }

        /// <summary>A fresh world, as in a new process: the engine's, the systems' and the game's
        /// plain singletons gone, no session, no match, the tutorial's steps at their start.</summary>
        protected static void Fresh()
        {
            EngineLoop.Reset();
            UtilGeneral.DestroyInstance();
            RequestManager.GetInstance().Reset();
            RequestManager.GetInstance().SetUserSession(null, null);
            MatchRoomManager.DebugEndMatch();
            foreach (Type type in new[] { typeof(HomeAdditionalInfo), typeof(MissionAdditionalInfo), typeof(ScreenData), typeof(DataMatchStat) })
            {
                foreach (FieldInfo instance in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType == type))
                {
                    instance.SetValue(null, null);
                }
            }
            // The tutorial's step counters, which only memory keeps.
            foreach (FieldInfo step in typeof(TutorialManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(int)))
            {
                step.SetValue(null, 0);
            }
        }

        /// <summary>The start as the player runs it (scene 0 on a fresh world), for a user back on
        /// the day (today's news read, today's daily rewards claimed): the cups of the day closed,
        /// home with its popup chain and the transition at their end.</summary>
        protected HomeScreen StartAtHome()
        {
            StartOnTheDay();
            HomeScreen home = HomeScreen.GetInstance();
            Assert.True(EngineLoop.RunUntil(() => !home.BlockingManager.IsBlocking, 5f));
            return home;
        }

        /// <summary>The start for a user back on the day, to the cups of the day, closed.</summary>
        protected void StartOnTheDay()
        {
            JObject user = (JObject)Server.Data.Content["NewUser"];
            user["UserNews"] = new JArray();
            JObject claimed = new JObject { { "LastClaimed", GameServer.Server.Now() }, { "LoginCount", 1 } };
            user["UserCharData"]["DailyLogin"] = new JObject { { "GR0001", claimed }, { "GR0002", claimed.DeepClone() } };
            StartGame();
            Shown<PopupCupToday>(30f).Close();
        }

        /// <summary>A new start of the game as the player runs it: a fresh world, the start
        /// program's scenes from scene 0.</summary>
        protected static void StartGame()
        {
            Fresh();
            Player.Scenes.Register();
            SceneManager.LoadScene(0);
        }

        /// <summary>The match that the create action makes is drawn from the seeds from seed() on
        /// (the server draws them otherwise), and more changes it further.</summary>
        protected void SeedMatches(string create, Func<int> seed, Action<JToken> more = null)
        {
            Func<GameServer.ActionContext, JToken> made = Server.Actions[create];
            Server.Actions[create] = c =>
            {
                JToken reply = made(c);
                JToken match = reply["MatchData"];
                match["RandomSeeds"] = new JArray(Enumerable.Range(seed(), (int)match["RoundCount"] + 1));
                if (more != null)
                {
                    more(match);
                }
                return reply;
            };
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

        /// <summary>From the start to the home screen, its transition over, as a user first sees it
        /// (its popup chain left open).</summary>
        protected static HomeScreen Home()
        {
            EngineLoop.Reset();
            Player.Scenes.Register();
            SceneManager.LoadScene(0);
            return ChangeTo<HomeScreen>(() => { });
        }

        /// <summary>The screen that a home button's handler changes to, once its transition is over.</summary>
        protected static T Open<T>(Action<HomeScreen> change) where T : BaseScreen
        {
            return ChangeTo<T>(() => change(Home()));
        }

        /// <summary>Runs change, then frames until T is the screen and its transition is over.</summary>
        protected static T ChangeTo<T>(Action change) where T : BaseScreen
        {
            change();
            Assert.True(EngineLoop.RunUntil(() => BaseScreen.GetBaseInstance() != null && BaseScreen.GetBaseInstance() is T && TransitionOver(), 30f));
            return (T)BaseScreen.GetBaseInstance();
        }

        /// <summary>No screen transition blocks a tap or is still opening.</summary>
        protected static bool TransitionOver()
        {
            ScreenTransition transition = Field<ScreenTransition>(MainLoader.Instance, "_transition");
            return !transition.ColliderBlock.activeSelf && !transition.General.TransitionClosed;
        }

        /// <summary>A user's tap on a shown, enabled button: its click tween runs, then its handlers.</summary>
        protected static void Press(ButtonTELVILIO button)
        {
            Assert.True(button.gameObject.activeInHierarchy && button.isEnabled, button.name);
            Tap(button);
            EngineLoop.RunFor(0.3f);
        }

        /// <summary>Runs frames until the screen shows a T; that T.</summary>
        protected static T Shown<T>(float seconds = 10f) where T : Component
        {
            T shown = null;
            Assert.True(EngineLoop.RunUntil(() => (shown = ShownNow<T>()) != null, seconds), typeof(T).Name + " not shown");
            return shown;
        }

        /// <summary>The T that the screen's scene shows now (a layered popup sits at the scene's
        /// root), or null.</summary>
        protected static T ShownNow<T>() where T : Component
        {
            BaseScreen screen = BaseScreen.GetBaseInstance();
            return screen == null ? null : screen.SceneData.GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<T>()).FirstOrDefault(c => c.gameObject.activeInHierarchy);
        }

        /// <summary>A user's tap on a button (nothing happens if it is hidden).</summary>
        protected static void Tap(Component button)
        {
            button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Taps through the reward popup that is shown to its end.</summary>
        protected static void TakeRewards()
        {
            PopupGetItem reward = Shown<PopupGetItem>();
            while (reward.gameObject.activeInHierarchy)
            {
                Tap(reward.OverlayButton);
                EngineLoop.RunFor(0.1f);
            }
        }

        /// <summary>A private serialized field, as the scene wired it.</summary>
        protected static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        protected static PopupSystem Popup()
        {
            return Field<PopupSystem>(MainLoader.Instance, "SystemPopup");
        }
    }
}
