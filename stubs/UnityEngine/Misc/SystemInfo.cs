// Stands in for Unity's UnityEngine.SystemInfo: plain description values of the machine.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        public static string deviceModel { get { return "Headless"; } }

        public static string deviceName { get { return Environment.MachineName; } }

        /// <summary>Graphics memory in megabytes.</summary>
        public static int graphicsMemorySize { get { return 1024; } }
    }
}
