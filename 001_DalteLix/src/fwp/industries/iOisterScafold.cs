namespace fwp.industries
{
    /// <summary>
    /// Scafold pieces (ladders, platforms) that FactoryScafold hands out as random pool objects.
    /// </summary>
    public interface iOisterScafold : IFactoryRandomPoolObject
    {
    }
}
