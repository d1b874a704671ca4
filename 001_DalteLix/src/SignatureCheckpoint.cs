/*
 * Encyclopedia signature for checkpoints, with no added members.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/+checkpoint", order = 1)]
public class SignatureCheckpoint: SignatureEncyclopedia
{
}
