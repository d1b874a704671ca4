namespace fwp.industries.facebook
{
    /// <summary>
    /// Marker of the objects a Facebook can register.
    /// </summary>
    public interface IFacebook
    {
    }
}
