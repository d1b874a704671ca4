/*
 * Raises onTurnAround on each regular update in which the visual facing direction differs from the
 * one last seen.
 */
using System;
using UnityEngine;


public class KappaVisualEventPublisher: KappaEventPublisher
{
    private KappaVisualInfo visualInfo;
    public event Action onTurnAround;
    private int facingDirection;
    
    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        visualInfo = brain.GetConcreteCapacityOfType<KappaVisualInfo>();
        facingDirection = 1;
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);
        if (facingDirection != visualInfo.GetFacingDirection())
        {
            // Flipping the sign works for directions 1 and -1: if the stored value is 1 and the
            // visual is -1, it becomes -1 and fires once.
            facingDirection *= -1;
            onTurnAround?.Invoke();
        }
    }
}
