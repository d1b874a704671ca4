/// <summary>
/// Adds no members; everything comes from TiniesObject.
/// </summary>
public class TinyGrouping : TiniesObject
{
}
