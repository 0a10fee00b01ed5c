// The Unity stand-in's own frame loop (no Unity type of this name): what the Unity player does
// each frame, driven by tests (stepped, deterministic clock) or by the start program (real time),
// plus the registries that replace scene and asset files (scenes, resources, shapes of prefabs). One frame: queued scene/asset operations
// advance; Start for new behaviours; FixedUpdate steps (Time.fixedDeltaTime of game time each) each
// followed by the WaitForFixedUpdate coroutines; Update; the other coroutines; the animators' state
// moves; due Invoke calls; LateUpdate; WaitForEndOfFrame coroutines; then the due Destroy calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<AsyncOperation> _operations = new List<AsyncOperation>();
        private static bool _realTime;
        private static volatile bool _quit;

        /// <summary>Runs one frame of deltaTime seconds (unscaled; game time advances by deltaTime * Time.timeScale).</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            if (deltaTime < 0f)
            {
                deltaTime = 0f;
            }
            if (!_realTime)
            {
                WWW.WaitForInFlight();
            }
            Clock.InFrame = true;
            try
            {
                Clock.Frame++;
                Clock.UnscaledDelta = deltaTime;
                Clock.UnscaledTime += deltaTime;
                Clock.DeltaTime = deltaTime * Clock.TimeScale;
                Clock.Time += Clock.DeltaTime;

                RunOperations();
                Engine.RunStarts();

                while (Clock.FixedTime + Clock.FixedDelta <= Clock.Time + 1e-6)
                {
                    Clock.FixedTime += Clock.FixedDelta;
                    Clock.FixedStep++;
                    Clock.InFixed = true;
                    try
                    {
                        Clock.InFixedUpdateCalls = true;
                        Engine.Broadcast(Engine.Phase.FixedUpdate);
                        Clock.InFixedUpdateCalls = false;
                        Scheduler.RunFixed();
                    }
                    finally
                    {
                        Clock.InFixed = false;
                        Clock.InFixedUpdateCalls = false;
                    }
                    Engine.RunStarts();
                }

                Engine.RunStarts();
                Engine.Broadcast(Engine.Phase.Update);
                Scheduler.RunAfterUpdate();
                Animator.UpdateStates();
                Scheduler.RunInvokes();
                Engine.Broadcast(Engine.Phase.LateUpdate);
                Clock.InEndOfFrame = true;
                Scheduler.RunEndOfFrame();
                Engine.RunDestroys();
            }
            finally
            {
                Clock.InFrame = false;
                Clock.InEndOfFrame = false;
                Engine.Compact();
                Scheduler.Compact();
            }
        }

        /// <summary>Runs frames of deltaTime until seconds (unscaled) have passed.</summary>
        public static void RunFor(float seconds, float deltaTime = 1f / 60f)
        {
            if (deltaTime <= 0f)
            {
                deltaTime = 1f / 60f;
            }
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Frame(deltaTime);
            }
        }

        /// <summary>Runs frames until done answers true (checked before each frame and at the end) or
        /// maxSeconds (unscaled) have passed; true if done came.</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds, float deltaTime = 1f / 60f)
        {
            if (deltaTime <= 0f)
            {
                deltaTime = 1f / 60f;
            }
            double elapsed = 0;
            while (!done())
            {
                if (elapsed >= maxSeconds - 1e-6)
                {
                    return false;
                }
                Frame(deltaTime);
                elapsed += deltaTime;
            }
            return true;
        }

        /// <summary>Runs frames paced by the wall clock (about 60 a second) until stop answers true or
        /// the application quits; then sends OnApplicationQuit.</summary>
        public static void RunRealTime(Func<bool> stop)
        {
            const double target = 1.0 / 60.0;
            _realTime = true;
            try
            {
                Stopwatch clock = Stopwatch.StartNew();
                double last = 0;
                while (!_quit && !stop())
                {
                    double now = clock.Elapsed.TotalSeconds;
                    double dt = now - last;
                    if (dt < target)
                    {
                        Thread.Sleep(Math.Max(1, (int)((target - dt) * 1000)));
                        continue;
                    }
                    last = now;
                    Frame((float)Math.Min(dt, 1.0 / 3.0));
                }
                Engine.SendApplicationQuit();
            }
            finally
            {
                _realTime = false;
            }
        }

        /// <summary>Ends RunRealTime after the current frame (Application.Quit).</summary>
        internal static void RequestQuit()
        {
            _quit = true;
        }

        /// <summary>A fresh world: every object destroyed, scenes, registries, coroutines, invokes,
        /// operations and the clock cleared, PlayerPrefs re-read from its file on next use.</summary>
        public static void Reset()
        {
            Engine.ResetAll();
            Scheduler.Clear();
            Animator.ClearStates();
            _operations.Clear();
            Scenes.Reset();
            Resources.Reset();
            Placeholders.Shapes.Clear();
            Placeholders.SceneOnly.Clear();
            Placeholders.RunTime.Clear();
            WWW.Reset();
            Clock.Reset();
            _quit = false;
            _realTime = false;
            PlayerPrefs.Reload();
        }

        /// <summary>Registers the builder of scene buildIndex: loading the scene runs build, and the
        /// objects it makes belong to that scene (their empty serialized fields then get placeholders,
        /// and only then do they get Awake/OnEnable).</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            Scenes.Registry[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>Registers what Resources.Load(path) returns: make's object (made once, as an asset).</summary>
        public static void RegisterResource(string path, Func<Object> make)
        {
            Resources.Registry[path ?? string.Empty] = make;
        }

        /// <summary>Registers the shape that the scenes and prefabs give every object of type T (an
        /// array of so many parts, a template item, a sibling widget): the blank fill calls shape on
        /// each T under the roots it fills, before it fills the T's empty fields.</summary>
        public static void RegisterShape<T>(Action<T> shape) where T : Component
        {
            Placeholders.Shapes[typeof(T)] = c => shape((T)c);
        }

        /// <summary>Registers a base type whose objects only a scene holds (a screen): the blank fill
        /// gives a field of that type the loaded object of its type, or leaves it null.</summary>
        public static void RegisterSceneOnly(Type type)
        {
            Placeholders.SceneOnly.Add(type);
        }

        /// <summary>Registers fields of T that the code itself sets at run time (a selection, a current
        /// item): the blank fill leaves them empty.</summary>
        public static void RegisterRunTime<T>(params string[] fields) where T : Component
        {
            foreach (string name in fields)
            {
                FieldInfo f = typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Placeholders.RunTime.Add(f.DeclaringType.GetField(name, Serialization.Declared));
            }
        }

        /// <summary>Gives every empty serialized field of the game's components under root a blank
        /// placeholder (see Placeholders); new placeholder behaviours then get Awake/OnEnable.</summary>
        public static void FillPlaceholders(GameObject root)
        {
            Engine.Hold();
            try
            {
                Placeholders.Fill(root);
            }
            finally
            {
                Engine.Release();
            }
        }

        internal static void AddOperation(AsyncOperation op)
        {
            _operations.Add(op);
        }

        /// <summary>Advances the operations queued before this frame, in order.</summary>
        private static void RunOperations()
        {
            if (_operations.Count == 0)
            {
                return;
            }
            AsyncOperation[] batch = _operations.ToArray();
            foreach (AsyncOperation op in batch)
            {
                if (op.Advance())
                {
                    _operations.Remove(op);
                }
            }
        }
    }
}
