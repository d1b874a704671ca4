/// <summary>
/// A TiniesObject that holds a SaveChecker reference and has no behaviour of its own.
/// </summary>
public class SaveReactor : TiniesObject
{
  public SaveChecker checker;
}
