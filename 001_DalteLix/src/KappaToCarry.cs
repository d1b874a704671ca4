/*
 * Lets the creature hold one pickable in its hand and throw or drop it; the class is marked
 * obsolete. Pickup refuses when something is already held, otherwise reparents the item to the
 * hand pivot, or to the own transform when there is no visual info. Throw turns the press duration
 * into extra power, drops the item and then passes it the throwing vector. Drop unparents the item
 * and notifies it.
 */
using UnityEngine;

/// <summary>
/// Critter can throw a carriable.
/// </summary>
[System.Obsolete("pickup/carry/throw")]
public class KappaToCarry : KappaAction
{
    [SerializeField, ReadOnly] OisterPickable carriedItem;

    KappaCollisionInfo collisionInfo;
    KappaVisualInfo visualInfo;
    KappaEmitterBridge emitter;

    Transform handPivot;

    [Header("balancing")]
    public DataCritterThrow dataThrow;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        collisionInfo = brain.GetConcreteCapacityOfType<KappaCollisionInfo>();
        visualInfo = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        emitter = brain.GetConcreteCapacityOfType<KappaEmitterBridge>();
        handPivot = brain.GetConcreteCapacityOfType<KappaVisualInfo>()?.handPivot ?? transform;
    }


    public bool Pickup(OisterPickable pickable) {
        if (HasGrabbedSomething()) {
            Debug.Log(getStamp() + " has already something in hand");
            return false;
        }

        Appearance?.SetTrigger("override_pickUp");
        carriedItem = pickable;
        AttachToHand(pickable);
        Debug.Log(getStamp() + " picked up " + carriedItem, this);
        return true;
    }

    public bool HasGrabbedSomething() => carriedItem != null;

    private void AttachToHand(OisterPickable pickable) {
        pickable.transform.SetParent(handPivot);
        pickable.transform.localPosition = Vector3.zero;
    }

    public void Throw(float heldTime) {
        // Held time is normalised to 0..1 over pressTimeMax and reshaped by the curve: with
        // pressTimeMax 1 and 0.5 s held, f is the curve value at 0.5, and the extra horizontal and
        // vertical strengths are that fraction of their maxima.
        float f = Mathf.InverseLerp(0f, dataThrow.pressTimeMax, heldTime);
        f = dataThrow.pressTimeRatio.Evaluate(f);
        float power = Mathf.Lerp(0f, dataThrow.pressAddStrHorizontal, f);
        // Kept in a local because Drop clears carriedItem before ThrownBy is called.
        OisterPickable pickable = carriedItem;
        Drop();
        Vector2 throwingPower = Vector2.zero;
        throwingPower.x = visualInfo.GetFacingDirection() * (dataThrow.throwStrengthHorizontal + power);
        throwingPower.y = dataThrow.throwStrengthVertical;
        power = Mathf.Lerp(0, dataThrow.pressAddStrVertical, f);
        throwingPower.y += power;
        // Only upward body velocity is added, so throwing while falling does not lower the
        // vertical throw.
        throwingPower.y += Mathf.Max(0, collisionInfo.GetCurrentVelocity().y);
        pickable.ThrownBy(brain, throwingPower);
        emitter?.playLocalSfx("throwStone");
    }

    public bool CarriedObjIsThrowable() => carriedItem?.isThrowable ?? false;

    public void Drop() {
        Debug.Log(getStamp() + " :: dropped " + carriedItem, this);
        carriedItem.transform.SetParent(null);
        carriedItem.DroppedBy(brain);
        carriedItem = null;
    }
}
