
/// <summary>
/// Builds encyclopedia entry keys as "encylo@" followed by the identity string, and exposes the
/// separators for other key formats.
/// </summary>
public static class SaveQuery
{
  public const string _serial_separator = "@";
  public const string _serial_iid_separator = "__"; // vs superfarms using 'traveling ID versions'
  const string _serial_encyclo_flag = "encylo";

  public static string genEncycloDataGUID(TinyIdentity identity)
  {
    return _serial_encyclo_flag + _serial_separator + identity.ToString();
  }
}
