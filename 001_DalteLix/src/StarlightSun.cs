/*
 * Eases a 2D light's colour toward a target tint. forceTo sets the colour at once. transitionTo
 * stores the target and opts into updates, and optiUpdate steps the colour until it matches, then
 * opts out.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class StarlightSun : TiniesObjectUpdateOptIn
{
    [Header("params")]
    public Light2D uLight;
    public float transitionSpeed = 1;

    [Header("runtime")]
    [SerializeField][ReadOnly] Color tarColor;

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        if (uLight != null)
        {
            tarColor = uLight.color;
        }
    }

    public bool isAtColor(Color tint)
    {
        // Compares against the target, not the light's current colour, so a request for the tint
        // already being approached returns early.
        return tarColor == tint;
    }

    public void forceTo(StarlightMoment moment)
    {
        if (isAtColor(moment.tint))
        {
            Debug.LogWarning("no need to forceTo : already at color", this);
            return;
        }

        uLight.color = moment.tint;
        tarColor = uLight.color;

        if (Application.isPlaying)
        {
            optout_update(); // automatic check through update
        }
    }

    public void transitionTo(StarlightMoment moment)
    {
        if (isAtColor(moment.tint)) return;

        tarColor = moment.tint;

        if (Application.isPlaying)
        {
            optin_update(); // automatic check through update
        }
    }

    protected override void optiUpdate()
    {
        base.optiUpdate();

        // MoveTowards treats the colour as an RGBA vector, so at speed 1 a full change on one
        // channel takes a second. The last step lands exactly on the target, which lets the check
        // below end updates.
        uLight.color = Vector4.MoveTowards(uLight.color, tarColor, transitionSpeed * Time.deltaTime);

        if (Application.isPlaying)
        {
            if (uLight.color == tarColor)
            {
                optout_update();
            }
        }

    }

}
