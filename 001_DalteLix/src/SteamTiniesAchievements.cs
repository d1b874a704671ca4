/*
 * Steam achievement access. Instance stays null until SteamManager reports it is initialized, so
 * callers must check it before use. Achievements are keyed by their identity UID. unlock reads the
 * current state first and sets and stores the achievement only when it is not already unlocked.
 */
using System.Collections;
using UnityEngine;
using Steamworks;
using System.Collections.Generic;

public class SteamTiniesAchievements : MonoBehaviour
{
    public static SteamTiniesAchievements Instance {get; private set;}

    void Awake()
    {
        var found = FindObjectsByType<SteamTiniesAchievements>(FindObjectsInactive.Include, FindObjectsSortMode.None);
    }

    IEnumerator Start()
    {
        Instance = null;
        // Start runs as a coroutine and polls each frame until Steam is ready.
        yield return new WaitUntil(()=>SteamManager.Initialized);
        Instance = this;
        log("RUNNING");
    }

    public void resetAll()
    {
        log("reset hard");
        // Passing true also clears achievements, not only stats.
        SteamUserStats.ResetAllStats(true);
    }

    public bool isUnlock(DataAchievement dat)
    {
        bool alreadyUnlocked = false;
        SteamUserStats.GetAchievement(dat.identity.UID, out alreadyUnlocked);
        return alreadyUnlocked;
    }

    public void unlock(DataAchievement dat)
    {
        bool alreadyUnlocked = false;
        SteamUserStats.GetAchievement(dat.identity.UID, out alreadyUnlocked);

        if (alreadyUnlocked) {
            log("unlock.already: " + dat);
            return;
        }
        SteamUserStats.SetAchievement(dat.identity.UID);
        // StoreStats uploads the change; SetAchievement alone changes only the local state.
        SteamUserStats.StoreStats();
        log("unlock:"  + dat);
    }

    public static void log(string msg)
    {
        Debug.Log("[steam.achievements] "+msg);
    }
}
