/*
 * Passes the left stick's horizontal value to movement, treating anything under 0.2 in magnitude
 * as 0, and stops movement on deselection.
 */
using UnityEngine;

public class HorizontalMoveInput : MachinaState
{
	private KappaToMove kappaToMove;

	public override void OnEnter()
	{
		base.OnEnter();

		InitAction(ref kappaToMove);
	}

	public override void OnDeselection()
	{
		base.OnDeselection();
		kappaToMove?.Stop();
	}

	public override void OnHorizontalJoyLeft(float value)
	{
		base.OnHorizontalJoyLeft(value);
		
		if(Mathf.Abs(value) < 0.2f){
				value = 0;
		}
		kappaToMove?.MoveAccordingTo(value);
	}
}
