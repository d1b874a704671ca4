/*
 * Buildable signature asset for plants, adding nothing to its base.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/plant", order = 1)]
public class SignaturePlant : SignatureBuildable
{

}
