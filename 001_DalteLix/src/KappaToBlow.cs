/// <summary>
/// Kinds of air flow a blowing source makes, as KappaToUseUmbrella.IsInAirFlowOfType counts them.
/// </summary>
public static class KappaToBlow
{
    public static class MethodType
    {
        public const int Fan = 1;
    }
}
