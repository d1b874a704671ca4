/*
 * Base state action that opens an overlay chosen by a subclass. It can first run a circle fade to
 * the current selection, and can wait for the overlay to close before finishing.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;

public abstract class MakerCallOverlay : FsmStateAction {
    public bool waitForOverlayClosing;
    public bool circleFadeOnSelection;
    public bool removeBiome;

    protected abstract TiniesOverlays GetOverlayToOpen();

    private TiniesOverlay ovl;
    public override void OnEnter() {
        base.OnEnter();
        // The fade needs a controlled selection. Without one, the flag is cleared on the action
        // itself, so it stays off on later entries too.
        if (circleFadeOnSelection && !TinySelector.instance.HasControlledSelection) {
            circleFadeOnSelection = false;
        }
        if (circleFadeOnSelection) {
            StartCoroutine( execCircle() );
            return;
        }
        solveOverlay();
    }

    private IEnumerator execCircle() {
        var runner = CircleFadeTransition.instance.fadeToSelection(false);
        yield return new WaitUntil(() => !runner.isFading());
        solveOverlay();
    }

    private void solveOverlay() {
        TiniesOverlays overlay = GetOverlayToOpen();
        // Biomes are cleared only on the path that does not wait.
        if (waitForOverlayClosing) {
            StartCoroutine(execCall());
        } 
        else {
            if(removeBiome)
                MiomesStreamer.clearBiomes();
            TiniesOverlay.openOverlay(overlay, onOverlayPresence);
        }
    }

    /// <summary>
    /// Subclasses override this to act on the opened overlay. The base version finishes unless the
    /// action is waiting for the overlay to close.
    /// </summary>
    protected virtual void onOverlayPresence(TiniesOverlay ovl) {
        if (!waitForOverlayClosing)
            Finish();
    }

    /// <summary>
    /// Waits until the open callback has stored the overlay, then waits until that stored reference
    /// compares equal to null, and only then finishes.
    /// </summary>
    private IEnumerator execCall() {
        TiniesOverlay.openOverlay(GetOverlayToOpen(), (o) => {
            ovl = o;
            onOverlayPresence(o);
        });
        yield return new WaitUntil(() => ovl != null);
        yield return new WaitUntil(() => ovl == null);
        Finish();
    }
}
