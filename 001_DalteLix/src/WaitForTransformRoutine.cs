/*
 * Holds the brain still while a watched Transform is distanceFromWhichToWait or more away. On
 * crossing out of range it saves the controller state and switches to MastaDummyAI; on coming back
 * in range it restores the saved state. The waiting flag makes each switch happen once per
 * crossing.
 */
using UnityEngine;

public class WaitForTransformRoutine : MachinaMetaRoutine
{
    private Transform transform;
    private bool waiting;

    // ================================================

    public Transform transformToWaitFor { get; set; }

    public float distanceFromWhichToWait { get; set; }

    // ================================================

    public override void OnStart()
    {
        base.OnStart();
        if (transform is null)
            transform = brainTransform;
        waiting = false;
    }

    public override void UpdateRoutine(float dt)
    {
        base.UpdateRoutine(dt);

        if (transformToWaitFor == null)
            return;

        var waitingNow = TransformIsTooFarAway();
        if (waitingNow && !waiting)
        {
            waiting = true;
            SaveControllerCurrentState();
            SetControllerState<MastaDummyAI>();
        }
        else if (!waitingNow && waiting)
        {
            waiting = false;
            GoBackToSavedControllerState();
        }
    }

    private bool TransformIsTooFarAway()
    {
        return Vector2.Distance(transform.position, transformToWaitFor.position) >= distanceFromWhichToWait;
    }
}
