using fwp.industries;
using fwp.industries.facebook;

/// <summary>
/// Basic definition for any entity instantiate at runtime
/// </summary>
public interface iTiniesFactoryObject : iFactoryObject, IFacebook
{
    /// <summary>
    /// Paired calls for an entity created at runtime, one to bring it in and one to take it out.
    /// </summary>
    void materialize();
    void dematerialize();
}
