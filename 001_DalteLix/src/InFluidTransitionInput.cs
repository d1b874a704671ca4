
/// <summary>
/// Each physics step, switches to the fluid-surface state once the entity is in fluid, more than
/// 60% submerged and moving downward. Missing submergence or collision info leaves the state
/// unchanged.
/// </summary>
public class InFluidTransitionInput : MachinaState
{
    private KappaCollisionInfo collisionInfo;
    private KappaSubmergenceInfo submergenceInfo;

    public override void OnEnter()
    {
        base.OnEnter();

        InitProvider(ref collisionInfo);
        InitProvider<KappaSubmergenceInfo>(ref submergenceInfo);
    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);
        
        if (submergenceInfo != null && submergenceInfo.IsInFluid() && submergenceInfo.GetSubmergenceRatio() > 0.6f
            && collisionInfo != null && collisionInfo.GetCurrentVelocity().y < 0)
        {
            SetControllerState<MastaOnFluidSurfaceInput>();
        }
    }

}
