/*
 * Lets vertical stick input grab a ladder. When the climb capacity accepts the value, movement
 * stops, the umbrella closes and the controller switches to the ladder state; inactive stick input
 * is ignored.
 */
using UnityEngine;

public class GrabLadderInput : MachinaState
{
	private KappaToMove kappaToMove;
	private KappaToUseUmbrella kappaToUseUmbrella;
	private KappaToClimb kappaToClimb;

	public override void OnEnter()
	{
		base.OnEnter();

		InitAction(ref kappaToMove, false);
		InitAction(ref kappaToUseUmbrella, false);
		InitAction(ref kappaToClimb, false);
	}

	public override void OnVerticalJoyLeft(float value)
	{
		base.OnVerticalJoyLeft(value);

		if (kappaToClimb == null)
		{
			return;
		}

		if (VerticalJoyLeftIsInactive())
		{
			return;
		}

		if (kappaToClimb.CanGrabLadder(value))
		{
			kappaToMove?.Stop();
			kappaToUseUmbrella?.CloseUmbrella();
			SetControllerState<MastaOnLadderInput>();
		}
	}
}
