/*
 * Encyclopedia signature asset for seeds, with no members of its own.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/seed", order = 1)]
public class SignatureSeed : SignatureEncyclopedia
{
    
}
