/// <summary>
/// Toggles the umbrella with PAD_WEST, using the collision provider and umbrella action fetched on
/// enter. Closing returns to MastaDefaultInput. Deploying picks MastaOnGroundUmbrellaInput when
/// grounded and MastaOnMidairUmbrellaInput in the air, and it treats a missing collision provider
/// as grounded. Without an umbrella action, no press is handled.
/// </summary>
public class UmbrellaInput : MachinaState
{
    KappaCollisionInfo collisionInfo;
    KappaToUseUmbrella kappaToUseUmbrella;

    public override void OnEnter()
    {
        base.OnEnter();
        InitProvider(ref collisionInfo);
        InitAction(ref kappaToUseUmbrella);
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType))
            return true;

        if (kappaToUseUmbrella == null)
            return false;

        if (buttonType == InputButtons.PAD_WEST)
        {
            OnUmbrellaButtonDown();
            return true;
        }

        return false;
    }

    void OnUmbrellaButtonDown()
    {
        if (kappaToUseUmbrella.UmbrellaIsDeployed())
        {
            kappaToUseUmbrella.CloseUmbrella();
            SetControllerState<MastaDefaultInput>();
        }
        else
        {
            kappaToUseUmbrella.DeployUmbrella();
            if (collisionInfo == null || collisionInfo.IsGrounded())
                SetControllerState<MastaOnGroundUmbrellaInput>();
            else
                SetControllerState<MastaOnMidairUmbrellaInput>();
        }
    }
}
