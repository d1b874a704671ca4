/*
 * Rolling input. Rolling mode is turned on at entry, and the horizontal stick rolls. Each update
 * scales the rolling strength by the group member count, or by 1 if there is no orchestration
 * action. A collision whose contact is not well below the body, at a speed above 3, returns to
 * MastaDefaultInput. Exit turns rolling off and resets the strength factor to 1.
 */
using UnityEngine;

public class MastaOnTheRoadInput : MachinaStateComposite
{
   private KappaCollisionInfo        collisionInfo;
   private KappaCollisionEventPublisher collisionEvent;
   private KappaToRoll                  kappaToRoll;
   private KappaToOrchestrate           kappaToOrchestrate;

   public MastaOnTheRoadInput()
   {
      AddSubState(new FormationInput());
   }
   
   public override void OnEnter()
    {
        base.OnEnter();
        InitProvider(ref collisionInfo);
        InitPublisher(ref collisionEvent);
        InitAction(ref kappaToRoll);
        InitAction(ref kappaToOrchestrate);
        
        kappaToRoll?.SetRollingModeActive(true);
        if (collisionEvent != null)
        {
            collisionEvent.onCollisionEnter += OnCollisionEnter;
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        kappaToRoll?.SetRollingModeActive(false);
        kappaToRoll?.SetStrengthFactor(1f);
        if (collisionEvent != null)
        {
            collisionEvent.onCollisionEnter -= OnCollisionEnter;
        }
    }
    
    private void OnCollisionEnter(Collision2D collision)
    {
        Vector2 brainPosition = brainTransform.position;
        for (int i = 0; i < collision.contactCount; i++)
        {
            // Contacts more than 0.3 below the body's position are skipped. Example: at y = 2.0, a
            // contact at 1.6 gives -0.4 and is ignored, while one at 1.9 gives -0.1 and is
            // checked.
            if (collision.GetContact(i).point.y - brainPosition.y < -0.3f)
                continue;
            // Compares squared speed against 9 to avoid a square root. Velocity (2, 2.5) gives
            // 10.25 and switches. The test does not depend on the contact, so the first contact
            // that is not skipped decides, and the loop stops.
            if (collisionInfo.GetCurrentVelocity().sqrMagnitude > 3 * 3)
            {
                SetControllerState<MastaDefaultInput>();
                break;
            }
        }
    }

    public override void OnHorizontalJoyLeft(float value)
    {
        base.OnHorizontalJoyLeft(value);
        kappaToRoll?.RollAccordingTo(value);
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);
        // Set every frame, so changes in group size take effect at the next update.
        kappaToRoll?.SetStrengthFactor( kappaToOrchestrate?.GroupMembersCount() ?? 1f);
    }
}
