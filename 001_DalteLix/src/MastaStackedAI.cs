/*
 * On entry, sets up movement for being stacked: it stops, applies the stack speed factor from
 * balancing data, sets inertia scaled by the number of entities above, and allows only one jump.
 * Exit undoes these settings and unstacks. In each frame, moving and jumping are switched off
 * while stacked and switched on otherwise.
 */
using UnityEngine;

public class MastaStackedAI : MachinaState
{
    private KappaCollisionInfo collisionInfo;
    private KappaToMove kappaToMove;
    private KappaToJump kappaToJump;
    private KappaToStack kappaToStack;
    private DataFormations parameters;

    public override void OnEnter()
    {
        base.OnEnter();
        
        this.InitProvider(ref collisionInfo);
        this.InitAction(ref kappaToStack);
        this.InitAction(ref kappaToMove);
        this.InitAction(ref kappaToJump);
        
        // Balancing data is fetched on the first entry and cached for later entries.
        if (parameters == null)
        {
            KappaBalancing balancing = null;
            
            this.InitProvider(ref balancing);
            
            parameters = balancing.GetChunkOfData<DataFormations>();
        }
        
        kappaToMove?.Stop();
        kappaToMove?.SetSpeedFactor(parameters.stackSpeedFactor);
        // Inertia grows with the load above. With 3 entities above and inertiaByTiny 0.2 it is
        // 0.6; without a stack action it is 0.
        kappaToMove?.SetInertia((kappaToStack?.AboveEntitiesCount() ?? 0) * parameters.inertiaByTiny);
        kappaToJump?.SetMaxJumps(1);
    }

    public override void OnExit()
    {
        base.OnExit();
        
        kappaToStack?.Unstack();
        kappaToMove?.Stop();
        kappaToMove?.SetSpeedFactor(1);
        kappaToMove?.SetInertia(0);
        kappaToJump?.ResetMaxJumps();
        
        // When leaving in midair, jumping is blocked until the next landing, so the restored jump
        // count can't be spent at once in the air.
        if ( false == collisionInfo.IsGrounded() )
        {
            kappaToJump?.DisableJumpUntilNextLanding();
        }
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);
        
        if ( kappaToStack == null ) return;

        if ( kappaToStack.Stacked() )
        {
            Deactivate( kappaToMove );
            Deactivate( kappaToJump );
        }
        else
        {
            Activate( kappaToMove );
            Activate( kappaToJump );
        }
    }
}
