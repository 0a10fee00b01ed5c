/*
 * Holds a lazily created shared record of device details, read from Unity's SystemInfo on first
 * request, plus authentication and push-token values that stay unset until Set fills them in.
 */
using UnityEngine;

namespace TELVILIO
{
    public class DeviceData
    {
        static DeviceData instance;

        public DeviceDataAuth DevAuth;
        public DeviceDataLog  DevLog;

        public DeviceData()
        { 
            DevLog = new DeviceDataLog();
            DevAuth = new DeviceDataAuth();
        }

        /// <summary>
        /// Creates the shared instance on the first call and returns that same object afterwards,
        /// so the device details are captured only once.
        /// </summary>
        public static DeviceData GetInstance()
        {
            if ( instance == null )
                instance = new DeviceData();

            return instance;
        }

        // "Log-in" Data
        public class DeviceDataLog
        {
            public string Platform;
            public string OS;
            public string Model;
            public string Name;
            public int    SystemMemory;
            public string DeviceToken;

            public DeviceDataLog()
            {
                Platform     = UtilGeneral.GetPlatformString();
                OS           = SystemInfo.operatingSystem;
                Model        = SystemInfo.deviceModel;
                Name         = SystemInfo.deviceName;
                SystemMemory = SystemInfo.graphicsMemorySize;
                // Starts empty, and nothing in this class assigns it later.
                DeviceToken  = string.Empty;
            }
        }

        public class DeviceDataAuth
        {
            public string PushToken;
            public string AuthID;

            public DeviceDataAuth()
            {
            }

            /// <summary>
            /// Overwrites both values together, and neither is checked for null or empty.
            /// </summary>
            public void Set( string authID, string pushToken )
            {
                AuthID    = authID;
                PushToken = pushToken;
            }
        }
    }
}
