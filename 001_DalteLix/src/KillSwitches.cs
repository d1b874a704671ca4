/// <summary>
/// Features turned off at build time; true removes the feature from the game.
/// </summary>
public static class KillSwitches
{
    public static bool ksCairns = false;
}
