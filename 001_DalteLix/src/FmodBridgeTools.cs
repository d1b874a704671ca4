using FMODUnity;

public static class FmodBridgeTools
{
    /// <summary>
    /// The event path of the emitter, for example "event:/music/village"; empty when it has none.
    /// </summary>
    public static string getPath(StudioEventEmitter emitter)
    {
        if (emitter == null) return string.Empty;
        emitter.EventDescription.getPath(out string path);
        return path ?? string.Empty;
    }

    public static void logMarker(string marker, string eventName)
    {
        DebugFmod.logEvent("marker " + marker + " @ " + eventName);
    }
}
