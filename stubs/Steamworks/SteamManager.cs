// Stand-in for the Steamworks.NET sample SteamManager: Steam is never initialized here.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => false;
}
