/*
 * Builds the game's input actions in code rather than from an asset. The constructor creates one
 * InputActionMap named "critter", and CritterActions adds sixteen actions to it, each with one
 * gamepad binding, exposed as readonly fields. Nothing fires until Enable switches the whole map
 * on. Sticks and triggers are Value actions that give continuous readings. Face buttons, d-pad,
 * start, select and shoulders are Button actions.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions: one map, critter, bound to the gamepad. Keyboard bindings are added
/// on top by TiniesInputMap and Rebinder.
/// </summary>
public class TiniesInputUniversalMapping
{
    /// <summary>
    /// Kept private, so callers reach the actions through critter and can only enable the map as a
    /// whole.
    /// </summary>
    readonly InputActionMap m_critter;

    public readonly CritterActions critter;

    public TiniesInputUniversalMapping()
    {
        m_critter = new InputActionMap("critter");
        // Actions are added to the map here, while it is still disabled.
        critter = new CritterActions(m_critter);
    }

    public void Enable()
    {
        m_critter.Enable();
    }

    public class CritterActions
    {
        public readonly InputAction joyLeft;
        public readonly InputAction joyRight;
        public readonly InputAction buttonNorth;
        public readonly InputAction buttonEast;
        public readonly InputAction buttonSouth;
        public readonly InputAction buttonWest;
        public readonly InputAction buttonStart;
        public readonly InputAction buttonBack;
        public readonly InputAction dPadNorth;
        public readonly InputAction dPadEast;
        public readonly InputAction dPadSouth;
        public readonly InputAction dPadWest;
        public readonly InputAction triggerL;
        public readonly InputAction triggerR;
        public readonly InputAction bumperL;
        public readonly InputAction bumperR;

        /// <summary>
        /// Each action's name matches its field name, so it can also be looked up by that string in
        /// the map.
        /// </summary>
        public CritterActions(InputActionMap map)
        {
            // AddAction's third argument is the action's only binding path.
            joyLeft = map.AddAction("joyLeft", InputActionType.Value, "<Gamepad>/leftStick");
            joyRight = map.AddAction("joyRight", InputActionType.Value, "<Gamepad>/rightStick");
            buttonNorth = map.AddAction("buttonNorth", InputActionType.Button, "<Gamepad>/buttonNorth");
            buttonEast = map.AddAction("buttonEast", InputActionType.Button, "<Gamepad>/buttonEast");
            buttonSouth = map.AddAction("buttonSouth", InputActionType.Button, "<Gamepad>/buttonSouth");
            buttonWest = map.AddAction("buttonWest", InputActionType.Button, "<Gamepad>/buttonWest");
            buttonStart = map.AddAction("buttonStart", InputActionType.Button, "<Gamepad>/start");
            // The gamepad's select button drives the action named buttonBack.
            buttonBack = map.AddAction("buttonBack", InputActionType.Button, "<Gamepad>/select");
            dPadNorth = map.AddAction("dPadNorth", InputActionType.Button, "<Gamepad>/dpad/up");
            dPadEast = map.AddAction("dPadEast", InputActionType.Button, "<Gamepad>/dpad/right");
            dPadSouth = map.AddAction("dPadSouth", InputActionType.Button, "<Gamepad>/dpad/down");
            dPadWest = map.AddAction("dPadWest", InputActionType.Button, "<Gamepad>/dpad/left");
            // Triggers are Value actions, so they report an analog float rather than a press.
            triggerL = map.AddAction("triggerL", InputActionType.Value, "<Gamepad>/leftTrigger");
            triggerR = map.AddAction("triggerR", InputActionType.Value, "<Gamepad>/rightTrigger");
            bumperL = map.AddAction("bumperL", InputActionType.Button, "<Gamepad>/leftShoulder");
            bumperR = map.AddAction("bumperR", InputActionType.Button, "<Gamepad>/rightShoulder");
        }
    }
}
