/*
 * Stores device-level settings in Unity PlayerPrefs as JSON. On construction it loads the auth
 * record, or a fresh default when its key is absent. Each setter on that record writes the whole
 * object back and flushes PlayerPrefs at once. Storage keys are mapped per type in GetPrefKey, so
 * a newly persisted type must be added there, or loading and saving will throw.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace TELVILIO
{
    public class DevicePersistenceSystem : BasePersistenceSystem<DevicePersistenceSystem>
    {
        public DevicePersistentAuth DevAuth;
        
        public DevicePersistenceSystem()
        {
            DevAuth = DevicePersistenceData<DevicePersistentAuth>.LoadPersistence();
        }

        /// <summary>
        /// The self-referencing constraint lets the static load and key helpers create and name the
        /// concrete subclass T.
        /// </summary>
        public class DevicePersistenceData<T> where T : DevicePersistenceData<T>, new()
        {
            public static T LoadPersistence()
            {
                string prefKey = GetPrefKey();
                if (PlayerPrefs.HasKey(prefKey))
                {
                    return JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(prefKey));
                }
                else
                {
                    T data = new T();
                    return data;
                }
            }

            public static string GetPrefKey()
            {
                // DevicePersistentAuth is the only type mapped to a key. Any other T throws here,
                // before PlayerPrefs is touched.
                if (typeof(T) == typeof(DevicePersistentAuth))
                {
                    return "DeviceAuthGeneral";
                }
                else
                {
                    throw new System.Exception("Unregistered Class " + typeof(T).Name);
                }
            }

            public void SaveData()
            {
                // Serializes the whole subclass instance under its key. PlayerPrefs.Save then
                // writes pending changes to disk.
                PlayerPrefs.SetString(GetPrefKey(), JsonConvert.SerializeObject(this));
                PlayerPrefs.Save();
            }
        }

        public class DevicePersistentAuth : DevicePersistenceData<DevicePersistentAuth>
        {
            public string LastUserID;
            public string DeviceToken;
            public int Quality;
            
            public DevicePersistentAuth() : base()
            {
                // This value remains only when nothing is stored. Json.NET runs this constructor
                // and then overwrites the fields that appear in the stored JSON.
                Quality = 0;
            }

            public void SetLastUserID(string lastUserID)
            {
                LastUserID = lastUserID;
                SaveData();
            }

            public void SetQuality(int quality)
            {
                Quality = quality;
                SaveData();
            }
        }
    }
}
