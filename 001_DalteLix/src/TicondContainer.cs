/*
 * Reports whether every Ticond in its list holds, stopping at the first one that fails; an empty
 * list counts as satisfied.
 */
using UnityEngine;

public class TicondContainer : TiniesObject
{
    [SerializeReference, SubclassSelectorAttribute] public DalteLix.Tico.Ticond[] ticonds;

    public bool IsSatisfied()
    {
        foreach(var ticond in ticonds)
        {
            if(!ticond.IsSatisfied())
            {
                return false;
            }
        }

        return true;
    }
}
