// Stands in for Unity's UnityEngine.PlayerPrefs: key/value preferences kept in one JSON file.
// The file is named by the environment variable UNITY_PLAYERPREFS (default ./PlayerPrefs.json),
// read on first use and written by Save. Ints and strings are kept apart: reading a key as the
// other kind gives the default, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string PathVariable = "UNITY_PLAYERPREFS";
        private const string DefaultPath = "PlayerPrefs.json";

        private static readonly object _lock = new object();
        private static Dictionary<string, JToken> _values;

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PathVariable);
                return string.IsNullOrEmpty(path) ? Path.GetFullPath(DefaultPath) : Path.GetFullPath(path);
            }
        }

        /// <summary>The in-memory values, loaded from the file on first use.</summary>
        private static Dictionary<string, JToken> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, JToken>();
                    string path = FilePath;
                    if (File.Exists(path))
                    {
                        try
                        {
                            JObject saved = JObject.Parse(File.ReadAllText(path));
                            foreach (KeyValuePair<string, JToken> pair in saved)
                            {
                                _values[pair.Key] = pair.Value;
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
                        }
                    }
                }
                return _values;
            }
        }

        /// <summary>Drops the in-memory values, so the next access reads the file again.</summary>
        internal static void Reload()
        {
            lock (_lock)
            {
                _values = null;
            }
        }

        public static bool HasKey(string key)
        {
            lock (_lock)
            {
                return Values.ContainsKey(key);
            }
        }

        /// <summary>The int under key, or 0 when there is none (or it holds a string).</summary>
        public static int GetInt(string key)
        {
            lock (_lock)
            {
                JToken token;
                if (Values.TryGetValue(key, out token) && token.Type == JTokenType.Integer)
                {
                    return token.Value<int>();
                }
                return 0;
            }
        }

        /// <summary>The string under key, or "" when there is none (or it holds an int).</summary>
        public static string GetString(string key)
        {
            lock (_lock)
            {
                JToken token;
                if (Values.TryGetValue(key, out token) && token.Type == JTokenType.String)
                {
                    return token.Value<string>();
                }
                return string.Empty;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (_lock)
            {
                Values[key] = new JValue(value);
            }
        }

        public static void SetString(string key, string value)
        {
            lock (_lock)
            {
                Values[key] = new JValue(value ?? string.Empty);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (_lock)
            {
                Values.Remove(key);
            }
        }

        public static void DeleteAll()
        {
            lock (_lock)
            {
                Values.Clear();
            }
        }

        /// <summary>Writes all values to the file (through a temporary file, then a move).</summary>
        public static void Save()
        {
            lock (_lock)
            {
                JObject saved = new JObject();
                foreach (KeyValuePair<string, JToken> pair in Values)
                {
                    saved[pair.Key] = pair.Value;
                }
                string path = FilePath;
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                string temp = path + ".tmp";
                File.WriteAllText(temp, saved.ToString(Formatting.Indented));
                File.Move(temp, path, true);
            }
        }
    }
}
