/*
 * Encyclopedia signature for a giga, with its uid, its animatic and a conditional event for the
 * population needed to cross it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/+giga", order = 1)]
public class SignatureGiga : SignatureEncyclopedia
{
  [Header("giga")]
  public OisterGiga.Giga uid;
  public DataAnimatic animatic;
  [Tooltip("how many lanravex to have to be able to cross this giga")]
  public DataConditionnalEvent popCount;
}
