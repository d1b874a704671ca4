/// <summary>
/// An obsolete TiniesObject subclass with no members of its own.
/// </summary>
[System.Obsolete] 
public class SaveBrain : TiniesObject
{
  
}
