/*
 * Keyboard icon table that adds per-direction arrays for the left and right sticks and a
 * DataKeyboardKeys list for looking up single keys. OnEnable stores the most recently enabled
 * asset in the static instance, and extract(Key) forwards to that key list. The selector override
 * adds nothing over the base dispatch.
 */
using UnityEngine;
using UnityEngine.InputSystem;


[CreateAssetMenu(menuName = "Lanravex/Inputs/+ keyboard.print", order = 1)]
public class DataControllerIconsKeyboard : DataControllerBlueprint
{
	public static DataControllerIconsKeyboard instance;

	[Header("keyboard specifics")]
	[SerializeField]
	DataControllerInput[] stick_left;
	[SerializeField]
	DataControllerInput[] stick_right;

	[Tooltip("all possible keys")]
    public DataKeyboardKeys allowedKeys;


    void OnEnable() {
        instance = this;
    }


    public DataControllerInput extract(Key k) {
        return allowedKeys.extract(k);
    }

	protected override DataControllerInput extract(InteractableInputSelector couple) {
		return base.extract(couple);
	}

	public DataControllerInput getKeyboardCardinal(
		InputJoystickSide side
		,InputCardinal cardinal)
	{
		// The stick arrays are ordered north, east, south, west; for example, LEFT with SOUTH
		// returns stick_left[2].
		int arrayIndex = cardinal switch
        {	InputCardinal.NORTH => 0
			,InputCardinal.EAST  => 1
			,InputCardinal.SOUTH => 2
			,InputCardinal.WEST  => 3
			,_ => -1
		};

		if(side == InputJoystickSide.LEFT)
			return stick_left[arrayIndex];
		else if(side == InputJoystickSide.RIGHT)
		{
			UnityEngine.Debug.LogError("unsupported stick");
			return stick_right[arrayIndex];
		}

		// Reached only when side is neither LEFT nor RIGHT.
		return null;
	}
}
