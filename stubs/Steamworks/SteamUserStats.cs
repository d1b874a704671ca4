// Stand-in for Steamworks.NET's SteamUserStats: no Steam client here, so every call fails and nothing is stored.
namespace Steamworks
{
    public static class SteamUserStats
    {
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            return false;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            return false;
        }

        public static bool SetAchievement(string pchName)
        {
            return false;
        }

        public static bool StoreStats()
        {
            return false;
        }
    }
}
