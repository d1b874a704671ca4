/*
 * Groups the input prompts under this object into a footer bar. FilterButtons shows only the
 * prompts whose verb matches a requested list, and the Process methods forward raw input to the
 * prompts. For pad directions, buttons and triggers, the first prompt that accepts the input ends
 * the search, so at most one InputProcessed goes out per call. Stick input reaches every prompt.
 */
using Cysharp.Threading.Tasks;
using DalteLix.Chronos;
using DalteLix.UIComponent;
using UnityEngine;

public class UIComponentControllerInputBar : UIComponentComposite
{
    private UIComponentControllerInput[] inputs;

    [ContextMenu("Force Init")]
    public override void Init()
    {
        if (inputs == null)
        {
            // Children are gathered on the first Init only and without inactive ones, so prompts
            // inactive at that moment never become part of the bar.
            inputs = this.gameObject.GetComponentsInChildren<UIComponentControllerInput>();
        }
        base.Init();

        FilterButtons(inputs);
    }

    public void FilterButtons(UIComponentControllerInput[] buttons)  // auto filter by verb match
    {
        if (inputs == null)
        {
            return;
        }

        foreach (var req in inputs)
        {
            bool hasMatch = false;

            foreach (var uiBut in buttons)
            {
                if (uiBut == null)
                {
                    continue;
                }
                // A prompt stays visible if it is one of the requested prompts or shares a verb
                // with one; an empty list hides them all.
                if (req == uiBut || req.averb.verb == uiBut.averb.verb)
                {
                    hasMatch = true;
                }
            }

            if (hasMatch)
            {
                req.AppearInstantly();
            }
            else
            {
                req.DisappearInstantly();
            }
        }
    }

    public static bool IsButton(InputDPad dpad, UIComponentControllerInput iButton)
    {
        if (iButton == null)
        {
            return false;
        }
        // Unlike the prompt's own CanProcess methods, these helpers send no notification; a hidden
        // prompt counts as locked here too.
        if (iButton.IsLocked())
        {
            return (false);
        }
        return (iButton.averb.Input.isInput(dpad));
    }

    public static bool IsButton(InputButtons button, UIComponentControllerInput iButton)
    {
        if (iButton == null)
        {
            return false;
        }
        if (iButton.IsLocked())
        {
            return (false);
        }
        return (iButton.averb.Input.isInput(button));
    }

    public bool ProcessDpadInput(InputDPad dpad, bool status)
    {
        // Only the release, with status false, is handled; a press always returns false.
        if (!status)
        {
            foreach (var inp in inputs)
            {
                if (inp.CanProcessDpad(dpad))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool ProcessButtonInputRelease(InputButtons button)
    {
        foreach (var inp in inputs)
        {
            if (inp.CanProcessButton(button))
            {
                return true;
            }
        }
        return false;
    }

    public bool ProcessTriggerInput(InputTriggers trigger, bool status)
    {
        if (!status)
        {
            foreach (var inp in inputs)
            {
                if (inp.CanProcessTriggers(trigger))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void ProcessStickInput(InputJoystickSide side)
    {
        foreach (var inp in inputs)
        {
            inp.ProcessStick(side);
        }
    }

    [ContextMenu("RefreshBar")]
    private void RefreshBar()
    {
        FilterButtons(inputs);
    }
}
