/*
 * Starts a jump on entry. On the first physics step where the entity is falling, it switches to
 * the rope state if the hook capacity exists and GetToWork succeeds, and to the default state
 * otherwise.
 */
using UnityEngine.InputSystem;

public class MastaOnTransitToRopeInput : MachinaState
{
	private KappaCollisionInfo collisionInfo;
	private KappaToJump kappaToJump;
	private KappaToHook kappaToHook;

	public override void OnEnter()
	{
		base.OnEnter();

		InitProvider(ref collisionInfo);
		InitAction(ref kappaToJump);
        InitAction(ref kappaToHook, false);

        kappaToJump?.TryJump(0);
    }

	public override void FixedUpdateMasta(float fdt)
	{
		base.FixedUpdateMasta(fdt);

		if (collisionInfo.IsFalling())
		{
			if (kappaToHook != null && kappaToHook.GetToWork())
			{
				SetControllerState<MastaOnRopeInput>();
			}
			else
			{
				SetControllerState<MastaDefaultInput>();
			}
		}
	}
}
