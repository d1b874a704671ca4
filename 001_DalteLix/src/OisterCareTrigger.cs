/*
 * A touchable that starts its linked VillageCareActivable when interacted with. SubActivity links
 * an activity and makes the trigger findable; StartInteraction activates it and makes the trigger
 * unfindable. Each link therefore serves one interaction until SubActivity is called again.
 */
using UnityEngine;

public class OisterCareTrigger : OisterTouchable
{
    // Private utilities
    protected VillageCareActivable activity;


    #region Lifecycle

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // Subscribes with TinyFacebook after the base materialize handling.
        TinyFacebook.sub(this);
    }

    public void SubActivity(VillageCareActivable ca)
    {
        SetFindable(true);
        activity = ca;
    }

    #endregion

    #region Override

    /// <summary>
    /// Does not call the base interaction; with no linked activity, it only becomes unfindable.
    /// </summary>
    public override void StartInteraction(BrainBase brain, string action)
    {
        // Demmarre l'activité
        activity?.Activation();
        SetFindable(false);
    }

    #endregion

    #region Abstract

    protected override string getStamp()
    {
        return "[OisterTrigger] ";
    }
    protected override bool isVerbose()
    {
        // Logs when base verbosity is on or the care section is toggled.
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.care);
    }

    #endregion
}
