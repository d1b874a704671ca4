/*
 * Keyboard variant of DataControllerInput tied to one Input System Key, with a display string;
 * match compares that key.
 */
using UnityEngine;
using UnityEngine.InputSystem;


[CreateAssetMenu(menuName = "Lanravex/Inputs/+ keyboard.key", order = 1)]
public class DataControllerInputKeyboard : DataControllerInput
{
	public Key key;
	public string keyString;

    public bool match(Key b) {
        return key == b;
    }
}
