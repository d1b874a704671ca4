/*
 * Times how long the creature may hold its breath, using the maximum duration from the movement
 * balancing data. Starting resets the countdown only if not already holding. The timer falls every
 * update whether holding or not, and CanContinueToHoldBreath is true while holding with time left.
 */
using UnityEngine;

public class KappaToBreathHold : KappaAction
{
    private DataBasicMovement parameters;

    float timer;
    bool holdingBreath;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        parameters = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataBasicMovement>();
    }

    public void StartHoldingBreath() {
        if (holdingBreath) {
            return ;
        }
        holdingBreath = true;
        timer = parameters.maxBreathHoldingDuration;
    }

    public void StopHoldingBreath() {
        if (!holdingBreath) {
            return ;
        }
        holdingBreath = false;
    }

    public bool HoldingBreath() => holdingBreath;

    public bool CanContinueToHoldBreath() => holdingBreath && timer > 0;

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);
        timer -= dt;
    }

}
