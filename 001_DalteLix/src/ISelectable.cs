/*
 * Interfaces for selection and input. ISelectable receives the selected and unselected calls, and
 * separate interfaces take buttons, d-pad, sticks and triggers. ISelectableAbsorb and
 * ISelectableController combine these interfaces. ISelectableAbsorb supplies defaults for every
 * input kind, so an absorber implements only the inputs it cares about.
 */
using UnityEngine;

public interface ISelectable
{
    void onSelected();
    void onUnselected();
    bool IsSelectable();
}

/// <summary>
/// Gets the input before the controllables; when isAbsorb is true, the input stops there. What
/// an absorber does not declare is ignored.
/// </summary>
public interface ISelectableAbsorb : ISelectable, ISelectableButton, ISelectableDpad, ISelectableJoy, ISelectableTrigger
{
    bool isAbsorb();

    /// <summary>
    /// Defaults: the button and d-pad handlers return false, and the stick and trigger handlers do
    /// nothing.
    /// </summary>
    bool ISelectableButton.onButton(InputButtons type, bool status) => false;
    bool ISelectableDpad.onDPad(InputDPad evt, bool status) => false;
    void ISelectableJoy.onJoyLeft(Vector2 value) { }
    void ISelectableJoy.onJoyRight(Vector2 value) { }
    void ISelectableTrigger.onTrigLeft(float value) { }
    void ISelectableTrigger.onTrigRight(float value) { }
}

public interface ISelectableControllable : ISelectable
{
    bool canTransfertSelection();
}

public interface ISelectableButton
{
    bool onButton(InputButtons type, bool status);
}

public interface ISelectableDpad
{
    bool onDPad(InputDPad evt, bool status);
}

public interface ISelectableJoy
{
    void onJoyLeft(Vector2 value);
    void onJoyRight(Vector2 value);
}

public interface ISelectableTrigger
{
    void onTrigLeft(float value);
    void onTrigRight(float value);
}

public interface ISelectableCallback
{
    void OnBecameSelectable();
    void OnBecameUnselectable();
}

public interface ISelectableController : ISelectableControllable, ISelectableJoy, ISelectableDpad, ISelectableButton, ISelectableTrigger
{
}
