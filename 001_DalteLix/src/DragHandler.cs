/*
 * Tracks one axis of velocity as the sum of decaying impulses plus a separately injected velocity,
 * all scaled by a shared time scale. AddImpulse queues exponentially decaying Impulse entries, and
 * Inject sets a target that additionalVelocity eases toward. FixedUpdate advances both each
 * physics step, and ComputeVelocity reads the combined result. Inject can clear impulses or reset
 * additionalVelocity when directions conflict, so the order of Inject and FixedUpdate calls
 * changes the outcome.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragHandler {

    /// <summary>
    /// Speed decays as v0·e^(−t/τ). With v0 = 10 and τ = 0.5, the speed is about 3.68 after 0.5 s
    /// and reaches the 0.7 threshold after about 1.33 s.
    /// </summary>
    private class Impulse {

        private float originVelocity;
        private float timeSinceOrigin;
        private float velocity;

        private float dragFactor;
        private float consideredAppliedThreshold;

        public Impulse(float velocity, float dragFactor) {
            this.originVelocity = velocity;
            this.velocity = velocity;
            this.timeSinceOrigin = 0;
            // Abs keeps τ positive so the exponent stays negative and the speed decays. A zero
            // dragFactor makes the first step drop the speed straight to zero.
            this.dragFactor = Mathf.Abs(dragFactor);
            this.consideredAppliedThreshold = 0.7f;
        }

        public void FixedUpdate(float fdt) {
            timeSinceOrigin += fdt;
            // Velocity is recomputed from the origin each step rather than decayed step by step,
            // so rescaling originVelocity in SetTimeScale takes effect at once.
            velocity = ComputeNewtonianSpeed(originVelocity, timeSinceOrigin, dragFactor);
        }

        public void SetTimeScale(float value, float variationRate) {
            originVelocity *= variationRate;
            // The threshold is scaled with the speed so the impulse still ends at the same point
            // of its decay curve after a time-scale change.
            consideredAppliedThreshold *= variationRate;
        }

        private float ComputeNewtonianSpeed(float v0, float t, float tau) {
            return v0 * Mathf.Exp(-t / tau);
        }

        public float GetCurrentVelocity() {
            return velocity;
        }

        public bool Applied() {
            return Mathf.Abs(velocity) <= consideredAppliedThreshold;
        }
    }

    private List<Impulse> impulses;
    /// <summary>
    /// This is the target that additionalVelocity moves toward. ComputeVelocity also returns it
    /// directly when no impulse contributes.
    /// </summary>
    private float injectedTargetVelocity;
    private float additionalVelocity;
    private float timeScale = 1f;

    public DragHandler() {
        this.impulses = new List<Impulse>();
    }

    public void SetTimeScale(float value, float variationRate) {
        this.timeScale = value;
        additionalVelocity *= variationRate;
        injectedTargetVelocity *= variationRate;
        foreach (var impulse in impulses) {
            impulse.SetTimeScale(value, variationRate);
        }
    }

    public void AddImpulse(float impulse, float dragFactor) {
        if (impulse != 0) {
            // Zero impulses are dropped. The stored speed includes the time scale in effect when
            // the impulse is added.
            impulses.Add(new Impulse(impulse * timeScale, dragFactor));    
        }
    }

    public void FixedUpdate(float fdt) {
        // Iterating backwards lets finished impulses be removed without skipping the next entry.
        for (int i = impulses.Count - 1; i >= 0; i--) {            
            impulses[i].FixedUpdate(fdt);
            if (impulses[i].Applied()) {
                impulses.Remove(impulses[i]);
            }
        }

        // Moves at 40 units per second, so with fdt = 0.02 additionalVelocity changes by at most
        // 0.8 per step.
        this.additionalVelocity = Mathf.MoveTowards(additionalVelocity, injectedTargetVelocity, fdt * 40);
    }

    public void Inject(float velocity) {
        velocity *= timeScale;
        
        // Both checks compare against the previous injectedTargetVelocity, so they must run before
        // it is overwritten.
        ResetAdditionalVelocityBasedOn(velocity);
        ClearImpulsesBasedOn(velocity);
        
        injectedTargetVelocity = velocity;
    }

    private void ResetAdditionalVelocityBasedOn(float newlyInjectedVelocity) {
        // Mathf.Sign returns 1 for zero, so a negative injection after a zero target also resets
        // additionalVelocity. Injecting zero never resets it.
        if (Mathf.Sign(newlyInjectedVelocity) != Mathf.Sign(injectedTargetVelocity) && newlyInjectedVelocity != 0) {
            additionalVelocity = 0;
        }
    }

    private void ClearImpulsesBasedOn(float newlyInjectedVelocity) {
        if (impulses.Count == 0) return;
        if (newlyInjectedVelocity != 0) return;
        if (additionalVelocity == 0) return;

        var currentImpulsionVelocity = ComputeImpulsionVelocity();
        if (Mathf.Sign(additionalVelocity) == Mathf.Sign(currentImpulsionVelocity)) return;

        // Impulses are cleared only when injection stops while impulses push against
        // additionalVelocity without outweighing it. For example, additional 3 plus impulses −1
        // gives 2, which keeps the positive sign.
        if (Mathf.Sign((additionalVelocity + currentImpulsionVelocity)) == Mathf.Sign(additionalVelocity)) {
            impulses.Clear();
        }
    }

    public float ComputeVelocity() {
        var impulseVelocity = ComputeImpulsionVelocity();
        // When impulses sum to exactly zero, including when none are left, the result is
        // injectedTargetVelocity alone and additionalVelocity is ignored.
        return impulseVelocity != 0 ? impulseVelocity + additionalVelocity : injectedTargetVelocity;
    }

    private float ComputeImpulsionVelocity() {
        float computedVelocity = 0;
        foreach (var impulse in impulses) {
            computedVelocity += impulse.GetCurrentVelocity();
        }
        return computedVelocity;
    }

    public void Reset() {
        injectedTargetVelocity = 0;
        additionalVelocity = 0;
        impulses.Clear();
    }

}
