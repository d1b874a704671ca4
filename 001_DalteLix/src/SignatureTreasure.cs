/*
 * Encyclopedia signature asset for treasures, with no members of its own.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/treasure", order = 1)]
public class SignatureTreasure : SignatureEncyclopedia
{
    
}
