public static class TinyStringPicker
{
    /// <summary>
    /// What a TinyStringPickerAttribute lists: tiny identities, or tinies that carry a power.
    /// </summary>
    public enum RequestType
    {
        Identity,
        TinyPowers,
    }
}
