/*
 * Umbrella gliding. Entry deploys the umbrella and subscribes to landing, and the horizontal stick
 * steers the flight. Landing through CheckLanding copies the umbrella's motion into the move
 * action and goes to MastaOnGroundUmbrellaInput. Touching a slope also goes there on the physics
 * step. OnExit does not close the umbrella.
 */
using UnityEngine;

public class MastaOnMidairUmbrellaInput : MachinaStateComposite
{
    private KappaCollisionInfo          collisionInfo;
    private KappaGroundEventPublisher   groundEvent;
    private KappaToUseUmbrella          kappaToUseUmbrella;
    private KappaToHang                 kappaToHang;
    private KappaToMove                 kappaToMove;
    private KappaToJump                 kappaToJump;
    private KappaToTrigger              kappaToTrigger;
    private CheckLanding                checkLanding;

    public MastaOnMidairUmbrellaInput()
    {
        AddSubState(new GrabLadderInput());
        AddSubState(new UmbrellaInput());
        AddSubState(new SpotInput());
        AddSubState(new InFluidTransitionInput());
        {
            checkLanding = new CheckLanding();
            AddSubState(checkLanding);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        InitProvider(ref collisionInfo);
        InitPublisher(ref groundEvent);
        InitAction(ref kappaToUseUmbrella);
        InitAction(ref kappaToHang);
        InitAction(ref kappaToMove, false);
        InitAction(ref kappaToJump, false);
        InitAction(ref kappaToTrigger);
        
        kappaToUseUmbrella?.DeployUmbrella();
        checkLanding.landing += OnLanding;
    }
    
    public override void OnExit()
    {
        base.OnExit();
        checkLanding.landing -= OnLanding;
    }

    private void OnLanding()
    {
        kappaToJump?.ForceLanding();
        TransferInertia();
        SetControllerState<MastaOnGroundUmbrellaInput>();
    }

    /// <summary>
    /// Copies the umbrella action's current motion into the move action; this is the reverse of the
    /// ground umbrella state's copy.
    /// </summary>
    private void TransferInertia()
    {
        if (kappaToUseUmbrella != null)
        {
            kappaToMove?.ForceCurrentMotion(kappaToUseUmbrella.GetCurrentMotion());
        }
    }
    
    public override void OnHorizontalJoyLeft(float value)
    {
        base.OnHorizontalJoyLeft(value);
        kappaToUseUmbrella?.FlyAccordingTo(value);
    }
    
    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);
        // `?? false` treats a missing umbrella action as no slope contact.
        if (kappaToUseUmbrella?.IsInContactWithSlope() ?? false)
        {
            // Unlike OnLanding, this path switches without TransferInertia.
            kappaToJump?.ForceLanding();
            SetControllerState<MastaOnGroundUmbrellaInput>();
        }
    }
}
