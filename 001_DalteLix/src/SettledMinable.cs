/*
 * Describes the input prompts an interactable offers. InteractableInput holds a serialized list of
 * ActionVerb entries. Each entry pairs a data asset with an InteractableInputCouple, which names
 * an action uid and a label and carries a pad input in its InteractableInputSelector base. Callers
 * show or hide the prompt and toggle per-action availability or disabled flags. Every such change
 * goes through refreshUi, which either injects this input into the shared context action UI
 * manager or hides it.
 */
using UnityEngine;
using System;
using fwp.localizator;

[Serializable]
public class InteractableInput :System.IEquatable<InteractableInput>
{
    [SerializeField] private ActionVerb[] averbs;//serialize based

    private bool visible = false;//visible ==appear//disappear/remove

    // verbs == ui ==  controller ==  action
    
    private bool available = true;

    // visibility : need context action mgr inside; outside

    private Transform pivotFollow = null;


    /// <summary>
    /// Falls back to black when there are no verbs; otherwise the first verb's style stands for the
    /// whole input.
    /// </summary>
    public ActionVerb.Style Style
    {
        get
        {
            if (averbs == null || averbs.Length == 0)
                return ActionVerb.Style.black;

            return averbs[0].style;
        }
    }

    public bool HasVerb => averbs.Length != 0;
    public ActionVerb[] Actions => averbs;
    /// <summary>
    /// One entry per verb, in the same order; a verb without a data asset yields a null entry.
    /// </summary>
    public InteractableInputCouple[] Couples
    {
        get
        {
            InteractableInputCouple[] couples = new InteractableInputCouple[averbs.Length];
            for (int i = 0; i < averbs.Length; i++)
            {
                couples[i] = averbs[i].Input ;
            }
        
            return couples;
        }
    }

    /// <summary>
    /// Replaces a null verb array with an empty one so later length checks can run.
    /// </summary>
    public bool validate(TiniesAtom context)
    {
        if (averbs == null)
            averbs=new ActionVerb[0];

        return false;
    }

    public string sanity()
    {
        string state = string.Empty;

        if (averbs == null)
        {
            state += " /!averb null";
        }

        if (averbs.Length == 0)
        {
            state += " /!averb.empty";
        }

        return state;
    }

    /// <summary>
    /// Repeated calls while visible are ignored, so the follow pivot only comes from a call made
    /// while hidden.
    /// </summary>
    public void showAt(Transform position)
    {
        if (visible) return;

        visible = true;
        pivotFollow = position;

        refreshUi();
    }

    public void hide()
    {
        if (!visible) return;

        visible = false;

        refreshUi();
    }

    private void refreshUi()
    {
        // All three conditions must hold for the prompt to be injected; if any is false, including
        // an empty verb list, the prompt is hidden instead.
        if (visible && available && HasVerb)
        {
            ContextActionUIMgr mgr = CommonUiMgr.instance.contextActionMgr.InjectInteractionUI(this);
            // The follow transform is set only when a pivot was given and the manager returned an
            // instance.
            if (pivotFollow && mgr != null)
            {
                mgr.setFollowTransform(pivotFollow);
            }
        }
        else
        {
            CommonUiMgr.instance.contextActionMgr.HideInteractionUI(this);
        }
    }



    //udpate visyal button en fonction de l'etat disabled
    public void setInputDisable(string actionUID, bool flag)
    {
        // Every verb whose action uid matches is flagged, not just the first, and the UI is
        // refreshed even when nothing matched.
        foreach (ActionVerb verb in Actions)
        {
            if(verb.Input.isAction(actionUID))
                verb.setDisabled(flag);
        }
        refreshUi();
    }

    //update visuel button en fonction si elle est actif
    public void setInputAvailable(string actionUID, bool flag)
    {
        foreach (ActionVerb verb in Actions)
        {
            if (verb.Input.isAction(actionUID))
                verb.setAvailable(flag);
        }
        refreshUi();
    }

    public void toggleAvailability(bool flag)
    {
        // Whole-input switch checked by refreshUi, separate from the per-verb flags.
        available = flag;
        refreshUi();
    }

    public bool isValid(bool verbose = false)
    {
        if(Actions==null)
        {
            if (verbose) Debug.LogWarning("\t\tbuttons = null");
            return false;
        }

        if (Actions.Length <= 0)
        {
            if (verbose) Debug.LogWarning("\t\tbuttons length <= 0");
            return false;
        }

        return true;
    }

    public bool hasActivity()
    {
        // True if any verb is available; an empty list gives false.
        foreach (ActionVerb action in Actions)
        {
            if (action.Available)
                return true;
        }
        return false;
    }

    public PadSection getSection()
    {
        if (!HasVerb)
            return PadSection.none;

        // Uses only the first verb's input, where a set button takes precedence over a dpad.
        return averbs[0].Input.getSection();
    }
    public ActionVerb getVerb(InputButtons button)
    {
        foreach (ActionVerb verb in Actions)
        {
            // Verbs without a data asset are logged and skipped here; the dpad lookup below has no
            // such skip.
            if (verb.verb == null)
            {
                TiniesCoreLogs.logInte("missing verb ?");
                continue;
            }

            // Returns the first match in list order; asking for InputButtons.NONE matches the
            // first verb that has no button set.
            if (verb.Input.isInput(button))
            {
                return verb;
            }
        }
        return null;
    }
    public ActionVerb getVerb(InputDPad dpad)
    {
        foreach (ActionVerb verb in Actions)
        {
            if (verb.Input.isInput(dpad))
            {
                return verb;
            }
        }
        return null;
    }

    public string stringify()
    {
        string str = "[iinput] ";
        str += "\nVERBS[" + averbs.Length +"]";
        foreach (ActionVerb action in averbs)
        {
            str += "\n > "+ action.verb?.ToString() ;
        }
        return str;
    }

    public bool Equals(InteractableInput other)
    {
        // Besides a matching Style, this compares with ==, which for this class is reference
        // identity, so two distinct inputs with the same verbs are not equal.
        return other != null && Style == other.Style && this == other;
    }
}

[Serializable]
public class ActionVerb
{
    public enum Style
    {
        black,
        white
    }

    public DataActionVerb verb;
    private InteractableInputCouple _internal;//cashed
    public Style style;

    /// <summary>
    /// Neither flag is written by Unity serialization, so both start from their initializers.
    /// </summary>
    [System.NonSerialized] bool _available = true; //holder flag :)
    protected bool _disabled = false;

    public InteractableInputCouple Input
    {
        get
        {
            // The implicit Unity object check also treats a destroyed asset as missing.
            if (!verb)//null reference handle
                return null;

            // In edit mode the asset is read every time; in play mode the first value read is
            // cached and reused.
            if (!Application.isPlaying)
                return verb.Input;

            if (_internal == null && verb != null)
                _internal = verb.Input;

            return _internal;
        }
    }

    public bool Available => _available;
    public void setAvailable(bool active) => _available = active;

    public bool Disabled => _disabled;
    public void setDisabled(bool flag) => _disabled = flag;

    public override string ToString()
    {
        // Formats as the data asset's text, a colon and the style, or as -none- when there is no
        // asset.
        return (verb ? verb.ToString() + ":"+ style : "-none-");
    }
}

/// <summary>
/// VERB // INPUT == ACTION
/// </summary>
[Serializable]
public class InteractableInputCouple : InteractableInputSelector
{
    [SerializeField, Localization(TiniesLanguages.SheetIdentity.ui)] private string label;

    //context uid
    [SerializeField, Tooltip("identifiant d'action utilisé par le lecteur")] private string actionUID;

    public string getActionUID()=>actionUID;
    /// <summary>
    /// Plain string equality, so a null uid matches a null argument.
    /// </summary>
    public bool isAction(string uid) => getActionUID()==uid;

    public string Label => label;
    public string LabelLocalized => TiniesLocalizationQuery.extractLocalization(Label);

    public void set(string label, string actionUID)
    {
        this.actionUID = actionUID;
        this.label = label;
    }

    /// <summary>
    /// Builds the label, then -uid when a uid is set, a double underscore, and the first set input
    /// among dpad, button, trigger and stick. Label Water, uid WATERING and button PAD_SOUTH give
    /// Water-WATERING__PAD_SOUTH.
    /// </summary>
    public string GetScriptableName()
    {
        string str = label;

        if(!string.IsNullOrEmpty(actionUID))
            str += "-"+actionUID;

        str += "__";

        if (dpad != InputDPad.NONE)
            str += dpad;
        else if (button != InputButtons.NONE)
            str += button;
        else if (trigger != InputTriggers.NONE)
            str += trigger;
        else if (stick != InputJoystickSide.NONE)
            str += stick;
        else
            str += "none";

        return str;
    }

    public override string stringify()
    {
        return ("{" + label + "}" + base.stringify());
    }

    public InteractableInputCouple Clone()
    {
        // Copies the label, the uid and all five input fields through the setters into a new
        // instance.
        InteractableInputCouple clone = new InteractableInputCouple();
        clone.set(label, actionUID);
        clone.set(Bpad);
        clone.set(Dpad);
        clone.set(Trigger);
        clone.set(Stick);
        clone.set(cardinal);
        return clone;
    }
}

[Serializable]
public class InteractableInputSelector
{
    [SerializeField] protected InputDPad dpad;
    [SerializeField] protected InputButtons button;
    [SerializeField] protected InputTriggers trigger;
    [SerializeField] protected InputJoystickSide stick;
    [SerializeField] protected InputCardinal cardinal;

    public InputDPad Dpad => dpad;
    public InputButtons Bpad => button;
    public InputTriggers Trigger => trigger;
    public InputJoystickSide Stick => stick;
    public InputCardinal Cardinal => cardinal;

    /// <summary>
    /// Cardinal flags are not counted as an input here.
    /// </summary>
    public bool HasAnyInput => IsBPAD || IsDPAD || IsTRIGGER || IsJOYSTICK;
    public bool IsBPAD => button != InputButtons.NONE;
    public bool IsDPAD => dpad != InputDPad.NONE;
    public bool IsTRIGGER => trigger != InputTriggers.NONE;
    public bool IsJOYSTICK => stick != InputJoystickSide.NONE;


    public bool isKeyboardHorizontal => hasCardinalEast || hasCardinalWest;

    public bool isKeyboardVertical => hasCardinalNorth || hasCardinalSouth;

    /// <summary>
    /// Needs at least one horizontal and one vertical direction flag set.
    /// </summary>
    public bool isKeyboardFourWays => isKeyboardHorizontal && isKeyboardVertical;

    public bool hasCardinalNorth => (cardinal & InputCardinal.NORTH) != 0;

    public bool hasCardinalSouth => (cardinal & InputCardinal.SOUTH) != 0;

    public bool hasCardinalEast => (cardinal & InputCardinal.EAST) != 0;

    public bool hasCardinalWest => (cardinal & InputCardinal.WEST) != 0;


    /// <summary>
    /// True when any of the requested flags is set, not all of them; NORTH|EAST checked against
    /// NORTH|SOUTH gives true.
    /// </summary>
    public bool hasCardinal(InputCardinal needCardinal) => (cardinal & needCardinal) != 0;


    /// <summary>
    /// Each setter returns this so calls can be chained.
    /// </summary>
    public InteractableInputSelector set(InputDPad dpad)
    {
        this.dpad = dpad;
        return this;
    }
    public InteractableInputSelector set(InputButtons btn)
    {
        button = btn;
        return this;
    }
    public InteractableInputSelector set(InputTriggers t)
    {
        trigger = t;
        return this;
    }
    public InteractableInputSelector set(InputJoystickSide s)
    {
        stick = s;
        return this;
    }

    public InteractableInputSelector set(InputCardinal c)
    {
        cardinal = c;
        return this;
    }

    public PadSection getSection()
    {
        // A set button wins over a dpad; triggers and sticks alone map to none.
        if (button != InputButtons.NONE) return PadSection.buttons;
        if (dpad != InputDPad.NONE) return PadSection.dpads;
        return PadSection.none;
    }

    /// <summary>
    /// Maps the four face buttons or dpad directions of the chosen section to compass directions;
    /// any other value falls through to none.
    /// </summary>
    public PadSectionDirection getDirection()
    {
        switch (getSection())
        {
            case PadSection.buttons:
                switch (button) {
                    case InputButtons.PAD_NORTH: return PadSectionDirection.north;
                    case InputButtons.PAD_EAST: return PadSectionDirection.east;
                    case InputButtons.PAD_SOUTH: return PadSectionDirection.south;
                    case InputButtons.PAD_WEST: return PadSectionDirection.west;
                }
                break;
            case PadSection.dpads:
                switch (dpad)
                {
                    case InputDPad.DPAD_NORTH: return PadSectionDirection.north;
                    case InputDPad.DPAD_EAST: return PadSectionDirection.east;
                    case InputDPad.DPAD_SOUTH: return PadSectionDirection.south;
                    case InputDPad.DPAD_WEST: return PadSectionDirection.west;
                }
                break;
        }
        return PadSectionDirection.none;
    }

    /// <summary>
    /// Only button and dpad must be equal; trigger, stick and cardinal are ignored.
    /// </summary>
    public bool match(InteractableInputCouple other)
    {
        if (!isInput(other.button)) return false;
        if (!isInput(other.dpad)) return false;
        return true;
    }

    public bool isInput(InputButtons oButton) => button == oButton;
    public bool isInput(InputDPad oPad) => dpad == oPad;
    public bool isInput(InputTriggers ot) => trigger == ot;
    public bool isInput(InputJoystickSide oj) => stick == oj;

    public virtual string stringify()
    {
        string str = "(selector)";
        // Shows only the first set input, in the order dpad, button, trigger, stick.
        if (dpad != InputDPad.NONE)
            str += " dpad:" + dpad.ToString();
        else if (button != InputButtons.NONE)
            str += " button:" + button.ToString();
        else if (trigger != InputTriggers.NONE)
            str += " trigger:" + trigger.ToString();
        else if (stick != InputJoystickSide.NONE)
            str += " stick:" + stick.ToString();
        else
            str += "-none-";

        return str;
    }
    public override string ToString()
    {
        return stringify();
    }
}
