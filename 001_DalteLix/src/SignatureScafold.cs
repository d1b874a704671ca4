/*
 * Random-pool signature for scaffolds. It hands the random or indexed variant subpath to
 * FactoryScafold and returns what that factory extracts.
 */
using DalteLix.Factory;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/scafold", order = 1)]
public class SignatureScafold : SignatureRandomPool
{

    public override IFactoryRandomPoolObject extractRandom()
    {
        return FactoryScafold.get().extract(getSubPathForRandomVariant());
    }

    public override IFactoryRandomPoolObject extractSpecific(int index)
    {
        return FactoryScafold.get().extract(getSubPathForVariant(index));
    }
}
