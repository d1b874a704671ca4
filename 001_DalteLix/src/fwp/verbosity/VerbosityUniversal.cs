namespace fwp.verbosity
{
    /// <summary>
    /// Values pass through Convert.ToInt32, so they must fit in an int.
    /// </summary>
    [System.Flags]
    public enum VerbosityUniversal
    {
        none = 0,
        Save = 1 << 1,
        Audio = 1 << 2,
        FMOD = 1 << 3,
        Input = 1 << 4,
        Video = 1 << 5,
        Lang = 1 << 6,
        Localization = 1 << 7,
        focusing = 1 << 8,
        tracing_a = 1 << 9,
        EXPERIMENT = 1 << 10,
    }
}
