// Stand-in for the Unity engine: SystemInfo, read from the machine that runs the game.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>The machine's memory in megabytes.</summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }

        /// <summary>The machine's name stands for the device's id.</summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }
}
