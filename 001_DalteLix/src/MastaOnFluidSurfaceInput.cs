/*
 * Handles swimming at the fluid surface. Swimming mode is turned on at entry and off at exit, and
 * swimming stops on deselection. The horizontal stick drives the swim. The ResetAll and
 * BreathHolding sub-states run alongside it as parts of the composite. South jumps to midair only
 * when the swim action reports the surface. West goes to the depths state when a dive action
 * exists. Each physics step returns to MastaDefaultInput once out of fluid.
 */
using UnityEngine;

public class MastaOnFluidSurfaceInput : MachinaStateComposite
{
    private KappaSubmergenceInfo submergenceInfo;
    private KappaToSwim                  kappaToSwim;
    private KappaToDive                  kappaToDive;
    private KappaToJump                  kappaToJump;

    public MastaOnFluidSurfaceInput()
    {
        AddSubState(new ResetAll());
        AddSubState(new BreathHolding());
    }

    public override void OnEnter()
    {
        base.OnEnter();
        InitProvider(ref submergenceInfo);
        InitAction(ref kappaToSwim);
        InitAction(ref kappaToDive, false);
        InitAction(ref kappaToJump, false);
        kappaToSwim?.SetSwimmingModeActive(true);
    }

    public override void OnExit()
    {
        base.OnExit();
        kappaToSwim?.SetSwimmingModeActive(false);
    }

    public override void OnDeselection()
    {
        base.OnDeselection();
        kappaToSwim?.Stop();
    }

    public override void OnHorizontalJoyLeft(float value)
    {
        base.OnHorizontalJoyLeft(value);
        kappaToSwim?.SwimAccordingTo(value);
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType)) return true;
        
        if (buttonType == InputButtons.PAD_SOUTH)
        {
            OnJumpButton();
            return true;
        }
        if (buttonType == InputButtons.PAD_WEST)
        {
            OnDiveButton();
            // Reports the press as handled only when a dive action exists; without one the button
            // falls through unhandled.
            return kappaToDive != null;
        }
        return false;
    }

    private void OnJumpButton()
    {
        // Without a swim action, or away from the surface, the jump press is swallowed and nothing
        // happens, yet OnButtonDown still returns true.
        if (kappaToSwim == null || !kappaToSwim.IsAtSurface()) return;
        
        kappaToJump?.ForceJump(0);
        SetControllerState<MastaOnMidairInput>(InputButtons.PAD_SOUTH);
    }

    private void OnDiveButton()
    {
        if (kappaToDive != null)
        {
            SetControllerState<MastaInTheFluidDepthsInput>();
        }
    }

    public override void FixedUpdateMasta(float fdt)
    {
        base.FixedUpdateMasta(fdt);
        if (!submergenceInfo.IsInFluid())
        {
            SetControllerState<MastaDefaultInput>();
        }
    }
}
