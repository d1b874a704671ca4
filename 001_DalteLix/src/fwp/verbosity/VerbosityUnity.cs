namespace fwp.verbosity
{
    [System.Flags]
    public enum VerbosityUnity
    {
        none = 0,
        /// <summary>
        /// Each section is its own bit, so sections toggle independently.
        /// </summary>
        InfoWindow = 1 << 1,
    }
}
