// Stands in for Unity's UnityEngine.Resources. The only asset files are text assets in a Resources
// folder beside the program (Resources/<path>.txt, asked for as a TextAsset). Otherwise Load returns
// the object that the start program or a test registered for the path (EngineLoop.RegisterResource), or else a
// blank placeholder of the asked type (an empty GameObject; for a component type, a GameObject
// holding one; another Object type, a new instance), its serialized fields filled with
// placeholders. Assets are made once per path and type, never get messages, and are meant to be
// copied with Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<Object>> Registry = new Dictionary<string, Func<Object>>();
        private static readonly Dictionary<string, Object> _made = new Dictionary<string, Object>();
        private static readonly Dictionary<KeyValuePair<string, Type>, Object> _blanks = new Dictionary<KeyValuePair<string, Type>, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)LoadAs(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return LoadAs(path, typeof(Object));
        }

        /// <summary>Finishes on the next frame; nothing is held in memory that needs freeing.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation(null);
            EngineLoop.AddOperation(op);
            return op;
        }

        private static Object LoadAs(string path, Type type)
        {
            path = path ?? string.Empty;
            Func<Object> make;
            if (Registry.TryGetValue(path, out make))
            {
                Object asset;
                if (!_made.TryGetValue(path, out asset) || Object.IsNullOrDestroyed(asset))
                {
                    asset = MakeAsset(make);
                    _made[path] = asset;
                }
                return Convert(asset, type);
            }
            string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (type == typeof(TextAsset) && System.IO.File.Exists(file))
            {
                // A text asset shipped in a Resources folder beside the program, as Unity's are.
                return new TextAsset(System.IO.File.ReadAllText(file));
            }
            KeyValuePair<string, Type> key = new KeyValuePair<string, Type>(path, type);
            Object blank;
            if (!_blanks.TryGetValue(key, out blank) || Object.IsNullOrDestroyed(blank))
            {
                string name = path.Substring(path.LastIndexOf('/') + 1);
                Engine.AssetDepth++;
                Engine.Hold();
                try
                {
                    blank = Placeholders.MakeAsset(type, name);
                }
                finally
                {
                    Engine.Release();
                    Engine.AssetDepth--;
                }
                _blanks[key] = blank;
            }
            return blank;
        }

        private static Object MakeAsset(Func<Object> make)
        {
            Engine.AssetDepth++;
            Engine.Hold();
            try
            {
                Object asset = make();
                GameObject go = asset as GameObject;
                Component c = asset as Component;
                if (c != null)
                {
                    go = c.gameObject;
                }
                if (go != null)
                {
                    Placeholders.Fill(go);
                }
                return asset;
            }
            finally
            {
                Engine.Release();
                Engine.AssetDepth--;
            }
        }

        /// <summary>The asset as the asked type: a prefab answers for its root's components too.</summary>
        private static Object Convert(Object asset, Type type)
        {
            if (asset == null || type.IsInstanceOfType(asset))
            {
                return asset;
            }
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                return go.FindComponent(type);
            }
            Component c = asset as Component;
            if (c != null && type == typeof(GameObject))
            {
                return c.gameObject;
            }
            return null;
        }

        internal static void Reset()
        {
            Registry.Clear();
            _made.Clear();
            _blanks.Clear();
        }
    }
}
