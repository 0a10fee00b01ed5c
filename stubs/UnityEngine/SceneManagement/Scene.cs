// Stands in for Unity's UnityEngine.SceneManagement.Scene and LoadSceneMode: a handle on a loaded
// scene (its build index and its root objects).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    /// <summary>
    /// Unlike Unity's Scene, this handle has only buildIndex and GetRootGameObjects: there is no
    /// name, path, isLoaded or IsValid.
    /// </summary>
    public struct Scene
    {
        internal readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        /// <summary>The scene's build index (-1 for a scene made without one, or an invalid handle).</summary>
        public int buildIndex
        {
            get { return _data == null ? -1 : _data.BuildIndex; }
        }

        /// <summary>The scene's root GameObjects, in creation order.</summary>
        public GameObject[] GetRootGameObjects()
        {
            return Engine.Roots(_data).ToArray();
        }
    }

    /// <summary>One loaded scene (the stand-in's own record).</summary>
    internal sealed class SceneData
    {
        internal readonly int BuildIndex;
        internal readonly string Name;
        internal bool Loaded = true;
        internal bool Unloading;

        internal SceneData(int buildIndex, string name)
        {
            BuildIndex = buildIndex;
            Name = name;
        }
    }

    /// <summary>The loaded scenes, the active one, and the builders registered per build index.</summary>
    internal static class Scenes
    {
        internal static readonly List<SceneData> Loaded = new List<SceneData>();
        internal static readonly Dictionary<int, KeyValuePair<string, System.Action>> Registry = new Dictionary<int, KeyValuePair<string, System.Action>>();
        private static SceneData _active;
        private static SceneData _dontDestroy;

        /// <summary>The scene new objects go to; an empty untitled one until a scene is loaded.</summary>
        internal static SceneData Active
        {
            get
            {
                if (_active == null || !_active.Loaded)
                {
                    _active = null;
                    foreach (SceneData s in Loaded)
                    {
                        if (s.Loaded)
                        {
                            _active = s;
                            break;
                        }
                    }
                    if (_active == null)
                    {
                        // Unity always has an open scene; here one with build index -1 is made on
                        // demand and added to Loaded when no loaded scene is left.
                        _active = new SceneData(-1, "Untitled");
                        Loaded.Add(_active);
                    }
                }
                return _active;
            }
            set { _active = value; }
        }

        internal static SceneData DontDestroy
        {
            get { return _dontDestroy ?? (_dontDestroy = new SceneData(-1, "DontDestroyOnLoad")); }
        }

        internal static SceneData Find(int buildIndex)
        {
            foreach (SceneData s in Loaded)
            {
                if (s.Loaded && s.BuildIndex == buildIndex)
                {
                    return s;
                }
            }
            return null;
        }

        /// <summary>Builds scene buildIndex now (single mode first unloads every other scene).</summary>
        internal static void LoadNow(int buildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in Loaded.ToArray())
                {
                    UnloadNow(s);
                }
            }
            KeyValuePair<string, System.Action> entry;
            if (!Registry.TryGetValue(buildIndex, out entry))
            {
                Debug.LogWarning("Scene with build index " + buildIndex + " has no builder registered; it loads empty.");
                // Here an index with no registered builder still loads, as an empty scene named
                // "Scene" plus the index, after a warning; Unity logs an error and loads nothing.
                entry = new KeyValuePair<string, System.Action>("Scene" + buildIndex, null);
            }
            SceneData data = new SceneData(buildIndex, entry.Key);
            Loaded.Add(data);
            if (mode == LoadSceneMode.Single)
            {
                _active = data;
            }
            Engine.Hold();
            try
            {
                SceneData before = Engine.Building;
                Engine.Building = data;
                try
                {
                    if (entry.Value != null)
                    {
                        entry.Value();
                    }
                }
                finally
                {
                    Engine.Building = before;
                }
                foreach (GameObject root in Engine.Roots(data))
                {
                    Placeholders.Fill(root);
                }
            }
            finally
            {
                Engine.Release();
            }
        }

        internal static void UnloadNow(SceneData s)
        {
            if (!s.Loaded)
            {
                return;
            }
            foreach (GameObject root in Engine.Roots(s))
            {
                Engine.DestroyNow(root);
            }
            s.Loaded = false;
            Loaded.Remove(s);
            if (_active == s)
            {
                _active = null;
            }
        }

        internal static void Reset()
        {
            Loaded.Clear();
            Registry.Clear();
            _active = null;
            _dontDestroy = null;
        }
    }
}
