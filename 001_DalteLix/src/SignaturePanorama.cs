/*
 * Encyclopedia signature asset for panoramas, with no members of its own.
 */
using System.Runtime.CompilerServices;
using DalteLix.Factory;
using UnityEngine;
using UnityEngine.U2D;

[CreateAssetMenu(menuName = "Lanravex/Signatures/+panorama", order = 1)]
public class SignaturePanorama : SignatureEncyclopedia
{
}
