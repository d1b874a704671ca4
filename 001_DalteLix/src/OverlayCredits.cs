/*
 * Credits that play themselves: opening reveals the screen and saves if needed, then starts the
 * scroll animation and the credits music. Each visible update checks whether the animator has
 * reached its "ended" state and closes when it has; a skip also closes it. If setTravelHome was
 * called before the close, closing opens the home screen.
 */
using FMODUnity;
using UnityEngine;

/// <summary>
/// auto-credits screens that play itself : open -> play animation -> end animations -> close
/// </summary>
public class OverlayCredits : OverlaySkippable
{
    const string anim_ended = "ended";
    public StudioEventEmitter bgm_emitter;
    [SerializeField] private Animator animat;

    /// <summary>
    /// Set by setTravelHome and never cleared here; reactAfterClosing reads it.
    /// </summary>
    private bool _home;

    public override bool isAbsorb()
    {
        return true;
    }

    public void setTravelHome()
    {
        _home = true;
    }

    protected override void screenSetupDebug()
    {
        base.screenSetupDebug();
        // fast forward credits playback
        this.animat.SetFloat("speed", 20);
    }

    protected override float GetNoInputTime()
    {
        if (this.isDebugContext())
        { return 2f; }

        // Two seconds in a debug context, ten seconds otherwise.
        return 10f;
    }

    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();
        DalteLix.Fader.Fader.instance.RevealScreen(false);

        CircleFadeTransition.instance.forceVisible();
        // Pending save data is written right away, before the credits play.
        if (SaveMgr.SaveActive.IsDirty)
        {
            SaveMgr.saveInstant();
        }
    }

    protected override void reactAfterOpening()
    {
        base.reactAfterOpening();
        animat.SetBool("run", true);
        FmodWrapper.Wrapper.SetupSilence();
        FmodWrapper.Wrapper.playSpecificEmitter(bgm_emitter);
    }

    protected override void updateVisible()
    {
        base.updateVisible();
        // Polled on every visible update; layer 0 reaching the "ended" state closes the overlay.
        if (animat.GetCurrentAnimatorStateInfo(0).IsName(anim_ended))
        {
            Debug.Log("scrolling ended !");
            close();
        }
    }

    protected override void solveSkipped()
    {
        base.solveSkipped();
        Debug.LogWarning("skipped credits !");
        close();
    }

    protected override void reactAfterClosing()
    {
        base.reactAfterClosing();
        if (_home)
        {
            Terbosity.flow("credits", "now going home screen");
            ScreenHomeMenu.callHomeScreen();
        }
    }


}
