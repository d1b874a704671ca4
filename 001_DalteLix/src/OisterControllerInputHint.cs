/*
 * Shows the sprite, and on gamepads the directional arrows, that tell the player which input
 * triggers an action verb. It registers with TiniesControllerSwapper through the
 * iControllerSwapper interface: on enable only when autoSubSwapper is set, and it unregisters on
 * destroy. doSwapControllerIcons asks the swapper for the active controller and picks the arrow
 * icons and the verb icon from it. stringify adds input and icon details to the base debug text.
 */
using UnityEngine;

public class OisterControllerInputHint : OisterBase
   , TiniesControllerSwapper.iControllerSwapper
{
    #region icons
    [Header("inputs")]
    public ActionVerb averb;
    /// <summary>
    /// Returns averb.verb as it is, null included.
    /// </summary>
    public DataActionVerb Verb
    {
        get { return averb.verb != null ?
                    averb.verb : null; }
    }
    public SpriteRenderer uiIcon;
    #endregion
    #region cardinal
    [Header("cardinal")]
    public UiComponentInputGamepad.Arrows arrows;
    #endregion

    [SerializeField] private bool autoSubSwapper;

    protected override void setupDelayed()
    {
        base.setupDelayed();
        // The error message reads averb.verb.name, so a verb must be assigned even when its input
        // is empty.
        if (!averb.Input.HasAnyInput) Debug.LogError("no input is setup in verb:" + averb.verb.name+" ?", averb.verb);
        // The arrows start hidden until a refresh sets them.
        arrows.hide();
    }

    protected override void validate(bool force = false)
    {
        base.validate(force);
        if (uiIcon == null)
        {
            // Falls back to a SpriteRenderer on the same object and flags this component through
            // setSpecificDirty after filling the reference.
            uiIcon = GetComponent<SpriteRenderer>();
            setSpecificDirty(this);
        }
    }

    protected override void onEnabled()
    {
        base.onEnabled();
        if (autoSubSwapper) TiniesControllerSwapper.subReact(this);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        // Always unsubscribes, even when autoSubSwapper prevented the subscription.
        TiniesControllerSwapper.subReact(this, false);
    }

    public void doSwapControllerIcons()
    {
        if (uiIcon == null)
        {
            Debug.LogError("no icon render to refresh icon ? on " + gameObject.name, this);
            return;
        }
        if (averb == null)
        {
            Debug.LogError("[InputHint] averb : NOT FOUND !", this);
            return;
        }
        // This is null while controller data is not yet available; the refresh is then skipped and
        // the previous sprite stays.
        var ctrlActive = TiniesControllerSwapper.GetActiveController();
        if (ctrlActive == null)
        {
            Debug.LogWarning("too early to ask for controller map");
            return;
        }
        if (averb.Input.IsJOYSTICK && !ctrlActive.IsGamepad)
            // on invalice l'icone si on a pas de directional inputs
            // le hint ne sera pas visible donc peu importe quel icone on choisi
            return;
        // mode gamepad
        if (ctrlActive.IsGamepad)
        {
            // Only controller maps of type DataControllerIcons provide cardinal arrow icons. Any
            // other gamepad controller leaves the arrows unchanged.
            if (ctrlActive is DataControllerIcons ctrlMap)
            {
                this.arrows.set(averb.Input.Cardinal, ctrlMap.getIconCardinal(averb.style));
            }
        }
        Sprite searchIcon = ctrlActive.getIconByVerb(averb);
        if (searchIcon == null)
        {
            Debug.LogError("[InputHint] getIconByVerb returned sprite : NULL !", this);
        }
        // A null lookup is logged but still assigned, which clears the displayed sprite.
        uiIcon.sprite = searchIcon;

    }

    public override string stringify()
    {
        var text = base.stringify();
        if (averb != null && averb.Input != null)
        {
            text += "\naverb.verb.Input: " + averb.Input.stringify();
        }
        if (uiIcon == null)
        {
            text += "\nuiIcon: NULL";
        }
        else
        {
            if (uiIcon.sprite == null)
            {
                text += "\nuiIcon.sprite: NULL";
            }
            else
            {
                text += "\nuiIcon.sprite: " + uiIcon.sprite;
            }
        }
        return text;
    }
}
