/*
 * Encyclopedia signature asset for stems, marked obsolete, with no members.
 */
using System;
using UnityEngine;

[Obsolete("feature cut")]
[CreateAssetMenu(menuName = "Lanravex/Signatures/stem", order = 1)]
public class SignatureStem : SignatureEncyclopedia
{
    
}
