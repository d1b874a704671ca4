/*
 * Encyclopedia signature asset for ornament items, adding nothing to its base.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[CreateAssetMenu(menuName = "Lanravex/Signatures/ornamentEncycloItem", order = 1)]
public class SignatureOrnamentEncyclopedia : SignatureEncyclopedia
{
    
}
