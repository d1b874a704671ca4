/*
 * Buildable signature asset for variants, adding nothing to its base.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/variant", order = 1)]
public class SignatureVariant : SignatureBuildable
{
    
}
