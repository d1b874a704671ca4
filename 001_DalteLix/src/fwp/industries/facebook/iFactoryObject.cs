namespace fwp.industries.facebook
{
    /// <summary>
    /// Product of a factory: found by its candidate name, which is also the name of its prefab
    /// under the factory's resource folder.
    /// </summary>
    public interface iFactoryObject
    {
        string GetCandidateName();

        void materialize();
        void dematerialize();
    }
}
