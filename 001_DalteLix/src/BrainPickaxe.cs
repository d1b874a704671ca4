/*
 * Unlocking V2 runs a kappa-upgrade command for "KappaToMine" on this brain, then turns the V1
 * renderer object off and the V2 one on.
 */
using DalteLix.Debug;
using UnityEngine;
using UnityEngine.Serialization;
using Logger = DalteLix.Debug.Logger;


public class BrainPickaxe : BrainBase
{

    [SerializeField] GameObject rendererV1, rendererV2;
    public void UnlockV2()
    {
        TicoutUpgradeKappa dat = new TicoutUpgradeKappa();
        dat.brain = BrainSelector.ByReference(this);
        dat.kappaToUpgrade = "KappaToMine";
        dat.Execute();
        rendererV1.SetActive(false);
        rendererV2.SetActive(true);
    }

}
