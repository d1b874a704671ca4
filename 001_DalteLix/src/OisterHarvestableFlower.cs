/*
 * Adds a timed harvest step that runs before a discoverable is picked up.
 */
using System.Collections;
using UnityEngine;

public class OisterHarvestableFlower : OisterDiscoverable
{
    [SerializeField]
    private float harvestDuration = 1f;

    protected override IEnumerator ExecPrePickup()
    {
        BrainBase brain = pickupCandidate;

        bool locked = true;
        // The picking brain stays locked until the shaking animation on both the brain and the
        // flower has run for harvestDuration seconds.
        brain.LockUntil(() => { return locked == false; });
        brain.Appearance.SetBool("shaking", true);
        Appearance.SetBool("shaking", true);
        FmodWrapper.Wrapper.playGlobalEmitter("harvest_seed");
        yield return new WaitForSeconds(harvestDuration);
        brain.Appearance.SetBool("shaking", false);
        Appearance.SetBool("shaking", false);
        locked = false;
    }
}
