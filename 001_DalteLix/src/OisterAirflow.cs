/*
 * Pushes brains that carry an umbrella capacity along this transform's up axis while their
 * umbrella is deployed. Each brain's push strength lives in a dictionary. It starts at 0 on entry,
 * ramps towards strength over durationToMaxStrength seconds, and drops back to 0 whenever the
 * umbrella is not deployed. Entry and exit also tell the umbrella capacity the airflow type and
 * start or stop the sound emitters.
 */
using fwp.industries.facebook;
using System.Collections.Generic;
using UnityEngine;

public class OisterAirflow : OisterObstructable
{
    [Min(0)]
    public float groundedImpulse = 5;
    [Min(0)]
    public float strength = 175;
    [Min(0.01f)]
    public float durationToMaxStrength = 1;
    [Min(0)]
    public float additionalVerticalStrength;
    float speedToMaxStrength;
    Dictionary<BrainBase, float> strengths;

    protected override void build()
    {
        base.build();
        strengths = new Dictionary<BrainBase, float>();
        // The ramp rate is in strength per second. For example, 175 / 1 = 175, so full strength is
        // reached after 1 s with the umbrella deployed. Min(0.01) keeps the divisor above zero.
        speedToMaxStrength = strength / durationToMaxStrength;
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        strengths.Clear();
    }

    protected override bool CanActOn(BrainBase brain)
    {
        return brain.HasCapacityOfType<KappaToUseUmbrella>();
    }

    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);
        brain.GetCapacityOfType<KappaToUseUmbrella>().EnterAirFlow(GetAirFlowType());
        // Dictionary.Add throws on a duplicate key. OisterActor calls this hook only for targets
        // that are not already tracked.
        strengths.Add(brain, 0);
        FmodWrapper.Wrapper.playSpecificEmitter(getLocalEmitterContains("AirFlowEnter"));
    }

    protected override void OnTargetRemoved(BrainBase brain)
    {
        base.OnTargetRemoved(brain);
        strengths.Remove(brain);
        brain.GetCapacityOfType<KappaToUseUmbrella>().ExitAirFlow(GetAirFlowType());
        FmodWrapper.Wrapper.stopSpecificEmitter(getLocalEmitterContains("AirFlowEnter"));
        FmodWrapper.Wrapper.stopSpecificEmitter(getLocalEmitterContains("AirFlowActive"));
    }

    protected virtual int GetAirFlowType()
    {
        return 0;
    }

    protected override void ActOn(BrainBase brain)
    {
        var umbrella = brain.GetCapacityOfType<KappaToUseUmbrella>();
        if (!umbrella.UmbrellaIsDeployed())
        {
            // Resetting to 0 means that reopening the umbrella restarts the ramp from zero.
            strengths[brain] = 0;
            return;
        }

        if (brain.GetConcreteCapacityOfType<KappaCollisionInfo>().IsGrounded())
        {
            // A grounded brain with its umbrella deployed gets this fixed impulse on every tick it
            // stays grounded, on top of the ramped airflow.
            umbrella.AddImpulse(transform.up * groundedImpulse);
            FmodWrapper.Wrapper.playSpecificEmitter(getLocalEmitterContains("AirFlowActive"));
        }

        // With speed 175 and fixedDeltaTime 0.02, strength rises by 3.5 per tick and caps at
        // strength.
        strengths[brain] = Mathf.MoveTowards(strengths[brain], strength, speedToMaxStrength * Time.fixedDeltaTime);
        umbrella.TakeAirFlow(transform.up * strengths[brain]);
        // This extra push is along world up, so it does not follow the airflow's rotation.
        umbrella.TakeAirFlow(Vector2.up * additionalVerticalStrength);
    }
}
