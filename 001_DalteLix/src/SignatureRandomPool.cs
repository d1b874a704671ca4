/*
 * Base for signatures that pick one of numVariants factory variants. Subclasses pass the factory a
 * subpath made of IdentitySub, a dash and a two-digit index. For example, sub "lamp" with variant
 * 3 gives "lamp-03".
 */
using DalteLix.Factory;
using UnityEngine;

public abstract class SignatureRandomPool : SignatureFactory
{
    [Tooltip("Number of variants that can be found in Resources. Names are expected to be in the following format : sub_id, id starting from 0 to numVariants-1")]
    public int numVariants;

    public abstract IFactoryRandomPoolObject extractRandom();
    public abstract IFactoryRandomPoolObject extractSpecific(int index);

    public sealed override System.Type getFactoryType() => getFactoryTypeFromMeta();

    protected string getSubPathForVariant(int variant)
    {
        return IdentitySub + "-" + variant.ToString("00");
    }

    protected string getSubPathForRandomVariant()
    {
        // random variant
        int randomVariantIndex = UnityEngine.Random.Range(0, numVariants);
        return getSubPathForVariant(randomVariantIndex);
    }
}
