/*
 * Encyclopedia signature for cairns, listing the miome strings it unlocks.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/ +cairn", order = 1)]
public class SignatureCairn : SignatureEncyclopedia
{
  [Header("cairns unlocks")]
  [MiomeStringPicker] public string[] miomes;
}
