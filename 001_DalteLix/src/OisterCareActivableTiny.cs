/*
 * A care trigger with a visual that can be toggled. After the base interaction starts the activity
 * and makes the trigger unfindable, it notifies onInteraction subscribers.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class OisterCareActivableTiny : OisterCareTrigger
{
    // Public variables
    [Tooltip("Est launch lorsque le joueur interagi avec ce Tiny")]
    public Action<OisterCareActivableTiny> onInteraction;

    // Serialized variables
    [SerializeField] GameObject visual;


    #region ShowInfoTiny

    public virtual void ShowTiny(bool value)
    {
        visual.SetActive(value);
    }

    #endregion

    #region Override

    public override void StartInteraction(BrainBase brain, string action)
    {
        base.StartInteraction(brain, action);
        // Invoked after base handling so listeners see the activity already started; skipped when
        // nobody subscribed.
        onInteraction?.Invoke(this);
    }

    #endregion
}
