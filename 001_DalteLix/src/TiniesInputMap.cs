/*
 * Turns gamepad actions into game input events. After delayed setup it builds the generated action
 * mapping, attaches handlers to the performed and canceled phases of each critter action, and
 * forwards them through TiniesInput.subs as button, trigger, d-pad and joystick events. Buttons,
 * triggers and sticks also record the device that sent the input. Changing that device asks
 * TiniesControllerSwapper to run detection again. The Rebinder is created from the same actions
 * before any handler is attached.
 */
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// map of joy inputs
/// </summary>
public class TiniesInputMap : TiniesObject
{
    /// <summary>
    /// A trigger reading above this value counts as deliberate use and sets LastDeviceUsed. For
    /// example, 0.5 is forwarded as a trigger value but leaves the device unchanged, while 0.8
    /// switches it.
    /// </summary>
    public const float trigger_bump_threshold = 0.7f;
    /// <summary>
    /// Assigned in build, so a later built instance replaces an earlier one.
    /// </summary>
    public static TiniesInputMap instance;

    public DataControllerBlueprint blueprint_keyboard;
    
    private TiniesInputUniversalMapping controls;
    /// <summary>
    /// Holds the last value read from each stick. Performed and canceled both overwrite it.
    /// </summary>
    private Vector2 joyLeft;
    private Vector2 joyRight;
    private InputDevice _lastDeviceUsed;

    public Rebinder rebinder;

    protected override bool isVerbose()
    {
        return base.isVerbose()||Terbosity.Input;
    }

    public InputDevice LastDeviceUsed
    {
        get { return _lastDeviceUsed; }
        // The setter only acts on a change, so repeated input from the same device does not
        // trigger detection again. TiniesControllerSwapper.instance must exist by the time the
        // first input arrives.
        private set
        {
            if (_lastDeviceUsed != value)
            {
                _lastDeviceUsed = value;
                TiniesControllerSwapper.instance.onPerformDetection();
            }
        }
    }

    protected override void build()
    {
        base.build();
        instance = this;
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();
        // Everything in generate runs here in setupDelayed, after build has already set instance.
        generate();
    }

    void generate()
    {
        controls = new TiniesInputUniversalMapping();
        // The Rebinder is built from controls.critter before the handlers are attached and before
        // the mapping is enabled.
        setupRebind();
        setupJoysticks();
        setupButtons();
        setupDpad();
        setupShoulders();
        setupTriggers();
        // Enabling comes last, so no action can fire before all of its handlers are attached.
        controls.Enable(); // Ensure the actions are enabled /w gamepad connections
    }

    /// <summary>
    /// Adds the keyboard keys of the Rebinder (shipped defaults, then the user's file) beside the
    /// gamepad bindings of the generated mapping.
    /// </summary>
    private void setupRebind()
    {
        rebinder = new Rebinder(controls.critter);
    }

    void setupShoulders()
    {
        // Bumpers forward press and release straight to subscribers. Unlike face buttons, they
        // neither update LastDeviceUsed nor log.
        controls.critter.bumperL.performed += (context) =>
        {
            TiniesInput.subs.onButtonPerformed?.Invoke(InputButtons.BL, true);
        };
        controls.critter.bumperL.canceled += (context) =>
        {
            TiniesInput.subs.onButtonPerformed?.Invoke(InputButtons.BL, false);
        };

        controls.critter.bumperR.performed += (context) =>
        {
            TiniesInput.subs.onButtonPerformed?.Invoke(InputButtons.BR, true);
        };
        controls.critter.bumperR.canceled += (context) =>
        {
            TiniesInput.subs.onButtonPerformed?.Invoke(InputButtons.BR, false);
        };
    }

    void setupTriggers()
    {
        controls.critter.triggerL.performed += (context) =>
        {
            float val = context.ReadValue<float>();
            // A light press below the threshold still reaches subscribers but does not switch the
            // device.
            if (val > trigger_bump_threshold)
                LastDeviceUsed = context.control.device;

            TiniesInput.subs.onTriggerPerformed?.Invoke(InputTriggers.LT, context.ReadValue<float>());
        };
        controls.critter.triggerL.canceled += (context) =>
        {
            // Canceled reports 0, so subscribers see the trigger as fully released.
            TiniesInput.subs.onTriggerPerformed?.Invoke(InputTriggers.LT, 0);
        };

        controls.critter.triggerR.performed += (context) =>
        {
            float val = context.ReadValue<float>();
            if (val > trigger_bump_threshold)
                LastDeviceUsed = context.control.device;

            TiniesInput.subs.onTriggerPerformed?.Invoke(InputTriggers.RT, context.ReadValue<float>());
        };
        controls.critter.triggerR.canceled += (context) =>
        {
            TiniesInput.subs.onTriggerPerformed?.Invoke(InputTriggers.RT, 0);
        };
    }

    void setupButtons()
    {
        controls.critter.buttonNorth.performed += (context) =>
        {
            onButton(context, InputButtons.PAD_NORTH, true);
        };
        controls.critter.buttonNorth.canceled += (context) =>
        {
            onButton(context, InputButtons.PAD_NORTH, false);
        };


        controls.critter.buttonSouth.performed += (context) =>
        {
            onButton(context, InputButtons.PAD_SOUTH, true);
        };
        controls.critter.buttonSouth.canceled += (context) =>
        {
            onButton(context, InputButtons.PAD_SOUTH, false);
        };

        controls.critter.buttonWest.performed += (context) =>
        {
            onButton(context, InputButtons.PAD_WEST, true);
        };
        controls.critter.buttonWest.canceled += (context) =>
        {
            onButton(context, InputButtons.PAD_WEST, false);
        };

        controls.critter.buttonEast.performed += (context) =>
        {
            onButton(context, InputButtons.PAD_EAST, true);
        };
        controls.critter.buttonEast.canceled += (context) =>
        {
            onButton(context, InputButtons.PAD_EAST, false);
        };

        controls.critter.buttonStart.performed += (context) =>
        {
            onButton(context, InputButtons.START, true);
        };
        controls.critter.buttonStart.canceled += (context) =>
        {
            onButton(context, InputButtons.START, false);
        };

        controls.critter.buttonBack.performed += (context) =>
        {
            onButton(context, InputButtons.RETURN, true);
        };
        controls.critter.buttonBack.canceled += (context) =>
        {
            onButton(context, InputButtons.RETURN, false);
        };
    }

    /// <summary>
    /// Shared by all six face and menu buttons. Only a press (state true) changes LastDeviceUsed,
    /// so releasing a button never swaps the device.
    /// </summary>
    private void onButton(InputAction.CallbackContext ctx, InputButtons button, bool state)
    {
        if (state)
            LastDeviceUsed = ctx.control.device;

        logInput(ctx, $"button:{button}:{state}");
        TiniesInput.subs.onButtonPerformed?.Invoke(button, state);
    }

    void setupDpad()
    {
        controls.critter.dPadNorth.performed += (context) => { solveDpad(InputDPad.DPAD_NORTH, true, context); };
        controls.critter.dPadNorth.canceled += (context) => { solveDpad(InputDPad.DPAD_NORTH, false, context); };


        controls.critter.dPadEast.performed += (context) => { solveDpad(InputDPad.DPAD_EAST, true, context); };
        controls.critter.dPadEast.canceled += (context) => { solveDpad(InputDPad.DPAD_EAST, false, context); };

        controls.critter.dPadSouth.performed += (context) => { solveDpad(InputDPad.DPAD_SOUTH, true, context); };
        controls.critter.dPadSouth.canceled += (context) => { solveDpad(InputDPad.DPAD_SOUTH, false, context); };

        controls.critter.dPadWest.performed += (context) => { solveDpad(InputDPad.DPAD_WEST, true, context); };
        controls.critter.dPadWest.canceled += (context) => { solveDpad(InputDPad.DPAD_WEST, false, context); };
    }

    /// <summary>
    /// Forwards only the direction and its state. The d-pad never changes LastDeviceUsed.
    /// </summary>
    private void solveDpad(InputDPad dpad, bool state, InputAction.CallbackContext ctx)
    {
        TiniesInput.subs.onDPadPerformed?.Invoke(dpad, state);
    }


    void setupJoysticks()
    {
        controls.critter.joyLeft.performed += (context) =>
        {
            joyLeft = context.ReadValue<Vector2>();
            // Only a zero vector is excluded here, so a resting stick does not claim the device.
            // Any deflection, however small, switches it, unlike the trigger threshold.
            if (joyLeft.sqrMagnitude != 0)
                LastDeviceUsed = context.control.device;

            logInput(context, $"motion ? {joyLeft.x}x{joyLeft.y} [{joyLeft.sqrMagnitude}]");
            TiniesInput.subs.onJoystickPerformed?.Invoke(InputJoystickSide.LEFT, joyLeft);
        };

        controls.critter.joyLeft.canceled += (context) =>
        {
            // The value read on cancel is stored, but the release event carries only the stick
            // side and no vector.
            joyLeft = context.ReadValue<Vector2>();
            logInput(context, $"motion stopped");
            TiniesInput.subs.onJoystickReleased?.Invoke(InputJoystickSide.LEFT);
        };

        controls.critter.joyRight.performed += (context) =>
        {
            joyRight = context.ReadValue<Vector2>();
            if (joyRight.sqrMagnitude != 0)
                LastDeviceUsed = context.control.device;

            logInput(context, $"motion ? {joyRight.x} x {joyRight.y} , {joyRight.sqrMagnitude}");
            TiniesInput.subs.onJoystickPerformed?.Invoke(InputJoystickSide.RIGHT, joyRight);
        };
        controls.critter.joyRight.canceled += (context) =>
        {
            joyRight = context.ReadValue<Vector2>();
            logInput(context, $"motion stopped");
            TiniesInput.subs.onJoystickReleased?.Invoke(InputJoystickSide.RIGHT);
        };
    }



    /// <summary>
    /// This method has no body, so the messages that callers build are not written anywhere.
    /// </summary>
    void logInput(InputAction.CallbackContext ctx, string msg)
    {
    }

    protected override void uLog(string ct, object tar = null)
    {
        base.uLog(ct,tar);
    }
}
