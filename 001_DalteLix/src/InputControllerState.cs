/*
 * Plain snapshot of a gamepad's state: sticks, triggers, face buttons, d-pad, shoulder buttons,
 * start and back. The mimic overloads match the callback shapes given to TiniesInput
 * subscriptions, and each writes one incoming value into its matching field. stringify formats the
 * whole snapshot as multi-line text for display.
 */
using UnityEngine;


public class InputControllerState
{
	public bool start, back;
	public Vector2 leftJoy, rightJoy;
	public float
		trigLeft, trigRight
		;
	public bool
		bumpLeft, bumpRight
		;
	
	// booleans defines as : pad_north
	public bool
		pad_north, pad_south, pad_east, pad_west
		;
	// booleans defines as : dpad_north
	public bool
		dpad_north, dpad_south, dpad_east, dpad_west
		;


	/// <summary>
	/// Zeroes only the sticks; buttons and triggers keep their last values.
	/// </summary>
	public void resetJoysticks() {
		leftJoy = Vector2.zero;
		rightJoy = Vector2.zero;
	}



	/// <summary>
	/// A side not listed in the switch is ignored, leaving both sticks unchanged; the other mimic
	/// overloads behave the same way.
	/// </summary>
	public void mimic(InputJoystickSide side, Vector2 value) {
		switch (side) {
			case InputJoystickSide.LEFT:
			leftJoy = value;
			break;

			case InputJoystickSide.RIGHT:
			rightJoy = value;
			break;
		}
	}

	public void mimic(InputTriggers side, float value) {
		switch (side) {
			case InputTriggers.LT:
			trigLeft = value;
			break;

			case InputTriggers.RT:
			trigRight = value;
			break;
		}
	}

	/// <summary>
	/// RETURN writes back, and BL and BR write the bumpers; any other InputButtons value is
	/// dropped.
	/// </summary>
	public void mimic(InputButtons type, bool state) {
		switch (type) {
			case InputButtons.PAD_WEST:
			pad_west = state;
			break;

			case InputButtons.PAD_EAST:
			pad_east = state;
			break;

			case InputButtons.PAD_NORTH:
			pad_north = state;
			break;
			
			case InputButtons.PAD_SOUTH:
			pad_south = state;
			break;

			case InputButtons.START:
			start = state;
			break;

			case InputButtons.RETURN:
			back = state;
			break;

			case InputButtons.BL:
			bumpLeft = state;
			break;

			case InputButtons.BR:
			bumpRight = state;
			break;
		}
	}
	public void mimic(InputDPad type, bool value) {
		switch (type) {
			case InputDPad.DPAD_WEST:
				dpad_west = value;
				break;

			case InputDPad.DPAD_EAST:
				dpad_east = value;
				break;

			case InputDPad.DPAD_NORTH:
				dpad_north = value;
				break;

			case InputDPad.DPAD_SOUTH:
				dpad_south = value;
				break;
		}
	}


	/// <summary>
	/// Floats print with two decimals, so a stick at (-1, 0.5) shows as -1.00 x 0.50; booleans
	/// print as True or False.
	/// </summary>
	public string stringify()
	{
		var txt = "[controller]";

		txt += $"\n start?{start} back?{back}";

		txt += $"\n   (joysticks)";
		txt += $"\n joy L : {leftJoy.x.ToString("0.00")} x {leftJoy.y.ToString("0.00")}";
		txt += $"\n joy R : {rightJoy.x.ToString("0.00")} x {rightJoy.y.ToString("0.00")}";

		txt += $"\n   (dpad)";
		txt += $"\n dpad N : {dpad_north}";
		txt += $"\n dpad S : {dpad_south}";
		txt += $"\n dpad E : {dpad_east}";
		txt += $"\n dpad W : {dpad_west}";

		txt += $"\n   (buttons)";
		txt += $"\n btn N : {pad_north}";
		txt += $"\n btn S : {pad_south}";
		txt += $"\n btn E : {pad_east}";
		txt += $"\n btn W : {pad_west}";

		txt += $"\n   (shoulders)";
		txt += $"\n shld L : {bumpLeft}";
		txt += $"\n shld R : {bumpRight}";

		txt += $"\n   (triggers)";
		txt += $"\n trig L : {trigLeft.ToString("0.00")}";
		txt += $"\n trig R : {trigRight.ToString("0.00")}";

		return txt;
	}
}
