/*
 * Factory signature for portables. Reset sets the meta to portable, and the factory type comes
 * from the portable manager instance.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/portable", order = 1)]
public class SignaturePortable : SignatureFactory
{
    void Reset()
    {
        identity.meta = MetaType.portable;
    }
    public override System.Type getFactoryType()
    {
        return BrainPortableManager.instance.GetFactoryType();
    }
}
