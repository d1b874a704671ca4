// Stand-in for Steamworks.NET's SteamUserStats: the stand-in client keeps the achievements in memory for the run.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly HashSet<string> s_Achieved = new HashSet<string>();

        static SteamUserStats()
        {
            Engine.Resetting += s_Achieved.Clear;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (bAchievementsToo)
                s_Achieved.Clear();
            return true;
        }

        /// <summary>
        /// Any name gives true here, even one no achievement is defined for, where the Steam client
        /// returns false.
        /// </summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = s_Achieved.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            s_Achieved.Add(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }
    }
}
