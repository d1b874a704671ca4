/*
 * Turns fluid surface events into positioned sounds. A splash plays both the splash and bubbles
 * events, and swimming plays the swim event, each at the position the event reports.
 */
using UnityEngine;
using FMODUnity;

public class SDSurfaceHandler : MonoBehaviour
{
    public FluidSurfaceFeedback fluidSurfaceFeedback;
    [Header("Fmod Events")]

    public StudioEventEmitter splashEvent;
    public StudioEventEmitter bubblesEvent;
    public StudioEventEmitter swimEvent;

    /// <summary>
    /// Subscribes once at start. Without a feedback source nothing is hooked, and OnDestroy returns
    /// early in the same way.
    /// </summary>
    void Start()
    {
        if (fluidSurfaceFeedback == null)
        {
            return;
        }
        fluidSurfaceFeedback.OnSplashEffect += playSplashEffect;
        fluidSurfaceFeedback.OnSwimEffect += playSwimEffect;
    }

    /// <summary>
    /// Unsubscribing stops the feedback object from keeping delegates to this destroyed component
    /// and calling into it.
    /// </summary>
    void OnDestroy()
    {
        if (fluidSurfaceFeedback == null)
        {
            return;
        }
        fluidSurfaceFeedback.OnSplashEffect -= playSplashEffect;
        fluidSurfaceFeedback.OnSwimEffect -= playSwimEffect;
    }

    void playSplashEffect(object sender, Vector3 position)
    {
        FmodWrapper.Wrapper.playAtPosition(splashEvent, position, "");
        FmodWrapper.Wrapper.playAtPosition(bubblesEvent, position, "");
    }

    void playSwimEffect(object sender, Vector3 position)
    {
        FmodWrapper.Wrapper.playAtPosition(swimEvent, position, "");
    }
}
