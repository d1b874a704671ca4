/*
 * Turns the transform at a stored speed in degrees per second, adding speed times the fixed step
 * each update. Stop zeroes the speed and resets the rotation to 0.
 */
using UnityEngine;

public class KappaToRotate : KappaAction
{
    KappaTransformProxy brainTransform;
    float angularSpeed/* in degree per seconds*/;

    override public void Init(BrainBase brain) {
        base.Init(brain);
        brainTransform = brain.GetConcreteCapacityOfType<KappaTransformProxy>();
        angularSpeed = 0.0f;
    }

    // ---

    public void RotateAt(float angularSpeed) {
        this.angularSpeed = angularSpeed;
    }

    /// <summary>
    /// An int argument picks this overload and counts whole revolutions, so RotateAt(2) gives 720
    /// degrees per second.
    /// </summary>
    public void RotateAt(int revolutionsPerSecond) {
        this.angularSpeed = 360.0f * revolutionsPerSecond;
    }

    // ---

    public void Stop() {
        angularSpeed = 0.0f;
        brainTransform.SetRotation(0.0f, true);
    }

    // ---

    public override void updateFixedKappa(float fixedDeltaTime) {
        base.updateFixedKappa(fixedDeltaTime);
        float newRotation = brainTransform.GetRotation() + angularSpeed * fixedDeltaTime;
        brainTransform.SetRotation(newRotation, false);
    }
}
