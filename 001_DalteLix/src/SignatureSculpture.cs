/*
 * Buildable signature asset for sculptures, adding nothing to its base.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/sculpture", order = 1)]
public class SignatureSculpture : SignatureBuildable
{

   
}
