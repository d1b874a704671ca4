/*
 * Moves the brain's transform toward a point defined relative to a reference transform. The move
 * runs over a set duration, with separate easing curves for X and Y. AnimatePosition captures the
 * start and starts the controller's StartAnimation as a coroutine. Each fixed update then reads
 * the controller's progress and places the transform. Stop halts both the controller and the
 * coroutine. Progress, Done and SetTimeScale pass straight through to the same controller.
 */
using UnityEngine;

public class KappaAnimationProxy : KappaProxy, IKappaChronide
{
    Transform targetTransform;
    
    AnimationController animController;
    PositionAnimationParameters parameters;

    Vector2 origin;
    Vector2 originTarget;

    Coroutine coroutine;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        animController = new AnimationController();
        targetTransform = brain.transform;
    }
    
    public void SetTimeScale(float value, float variationRate)
    {
        // variationRate is not used. The null-conditional covers calls made before Init creates
        // the controller.
        animController?.SetTimeScale(value);
    }

    public void AnimatePosition(PositionAnimationParameters parameters)
    {
        // A new request is ignored while one is still playing, so Stop must be called first to
        // replace it.
        if (animController.IsPlaying()) return;

        this.parameters = parameters;

        animController.SetDuration(this.parameters.duration);
        // Both starting points are stored so that updateFixedKappa can shift the start by however
        // far the target has moved since this call.
        origin = targetTransform.position;
        originTarget = parameters.GetTargetPosition();
        coroutine = StartCoroutine(animController.StartAnimation());
    }

    public void Stop()
    {
        animController.StopAnimation();
        
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    public float Progress()
    {
        return animController.progress;
    }

    public bool Done()
    {
        return animController.Done();
    }

    public override void updateFixedKappa(float fixedDeltaTime)
    {
        base.updateFixedKappa(fixedDeltaTime);
        if(!animController.IsPlaying()) return;
        
        var targetPosition = parameters.GetTargetPosition();
        // These offsets are how far the target has drifted since the animation began. Adding them
        // to origin keeps the path anchored to a moving reference. For example, origin (0,0), with
        // the target first at (10,0) and now at (12,0): the lerp runs from (2,0) to (12,0).
        var xOffsetToGo = targetPosition.x - originTarget.x;
        var yOffsetToGo = targetPosition.y - originTarget.y;

        // LerpUnclamped lets curve values outside 0..1 overshoot past either endpoint.
        var x = Mathf.LerpUnclamped(origin.x + xOffsetToGo, targetPosition.x, parameters.xCurve.Evaluate(animController.progress));
        var y = Mathf.LerpUnclamped(origin.y + yOffsetToGo, targetPosition.y, parameters.yCurve.Evaluate(animController.progress));

        targetTransform.position = new Vector2(x, y);
    }
}

/// <summary>
/// Describes a destination relative to a reference transform. The shorter constructors default to a
/// zero offset, a duration of 1, and one linear 0-to-1 curve shared by both axes.
/// </summary>
public readonly struct PositionAnimationParameters
{
    public PositionAnimationParameters(Transform reference) : this(reference, Vector2.zero, 1)
    { }
    public PositionAnimationParameters(Transform reference, float duration) : this(reference, Vector2.zero, duration)
    { }
    public PositionAnimationParameters(Transform reference, Vector2 relativePos, float duration) : this(reference, relativePos, duration, AnimationCurve.Linear(0, 0, 1, 1))
    { }
    public PositionAnimationParameters(Transform reference, Vector2 relativePos, float duration, AnimationCurve curve) : this(reference, relativePos, duration, curve, curve)
    { }
    public PositionAnimationParameters(Transform reference, Vector2 relativePos, float duration, AnimationCurve xCurve, AnimationCurve yCurve)
    {
        this.reference = reference;
        this.relativePos = relativePos;
        this.duration = duration;
        this.xCurve = xCurve;
        this.yCurve = yCurve;
    }

    public Transform reference { get; }
    public Vector2 relativePos { get; }
    public float duration { get; }
    public AnimationCurve xCurve { get; }
    public AnimationCurve yCurve { get; }

    public Vector2 GetTargetPosition()
    {
        // The offset is scaled by the reference's lossy scale along its right and up axes. A
        // mirrored reference therefore flips it. For example, relativePos (1,0) with lossyScale.x
        // of -2 lands 2 units against reference.right.
        return reference.position + 
               reference.right * (reference.lossyScale.x * relativePos.x) +
               reference.up * (reference.lossyScale.y * relativePos.y);
    }
}
