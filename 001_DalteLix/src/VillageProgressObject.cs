/*
 * Progress objects register themselves when the village care is present and tie their visibility
 * to the active flag. Freeze dematerializes and UnFreeze materializes only while the object is
 * village active, and both then return that flag.
 */
using UnityEngine;

public abstract class VillageProgressObject : VillageCareActivable
{
    #region [Region] Field:
    [Header("Common ProgressObject")]
    [SerializeField] protected int oisifCount = 1;
    #endregion
    #region [Region] Methods:
    protected override void setupInternalEarly()
    {
        if (HardLock) return;
        base.setupInternalEarly();
        TinyFacebook.sub<VillageProgressObject>(this);
    }


    public override bool Freeze()
    {
        if (base.Freeze())
        {
            this.dematerialize();
        }
        return this.isVillageActive;
    }

    public override bool UnFreeze()
    {
        if (base.UnFreeze())
        {
            this.materialize();
        }
        return this.isVillageActive;
    }

    public override string stringify()
    {
        return base.stringify() + "\noisifCount? " + oisifCount;
    }
    #endregion
}
