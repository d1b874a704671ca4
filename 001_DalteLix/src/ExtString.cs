/// <summary>
/// Upper-cases the first character with the invariant culture, for example "village" becomes
/// "Village"; null and empty strings are returned as given.
/// </summary>
public static class ExtString
{
    public static string upperFirstLetter(this string str)
    {
        if (string.IsNullOrEmpty(str))
            return str;
        return char.ToUpperInvariant(str[0]) + str.Substring(1);
    }
}
