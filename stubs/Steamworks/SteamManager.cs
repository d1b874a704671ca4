// Stand-in for the Steamworks.NET sample SteamManager: the stand-in Steam client counts as running.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => true;
}
