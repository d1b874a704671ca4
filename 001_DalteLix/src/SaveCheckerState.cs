/*
 * A serializable set of Ticond conditions, evaluated together by
 * TicoUtility.ConditionsAreSatisfied.
 */
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public struct SaveCheckerState
{
  [SerializeReference, SubclassSelector]
  public Ticond[] ticonds;

  public bool evaluate()
  {
    return TicoUtility.ConditionsAreSatisfied(ticonds);
  }
}
