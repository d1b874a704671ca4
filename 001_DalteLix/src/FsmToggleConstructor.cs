/*
 * Either closes the decorator overlay or opens it, optionally opening it directly on its
 * construction menu.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class FsmToggleConstructor : FsmStateAction {
    
    /// <summary>
    /// Close shuts the active decorator overlay. Default opens it as it is. Buildings opens it and
    /// then notifies it with the construction menu message.
    /// </summary>
    public enum ConstructorMenuTarget {
        Close,
        Default,
        Buildings
    }

    public FsmToggleConstructor.ConstructorMenuTarget target;
    private TiniesOverlay tarOverlay;

    public override void OnEnter() {
        base.OnEnter();
        switch (target) {
            case ConstructorMenuTarget.Close: {
                tarOverlay = TiniesOverlay.getActiveOverlay(TiniesOverlays.decorator);
                if (tarOverlay != null) {
                    // Returning here leaves the action running. OnUpdate finishes it once the
                    // stored overlay reference compares equal to null.
                    tarOverlay.close();
                    return;
                }

                break;
            }
            case ConstructorMenuTarget.Default:
            case ConstructorMenuTarget.Buildings: {
                // Finish waits for the open callback, so the state lasts until the overlay screen
                // exists.
                TiniesOverlay.openWrap(TiniesOverlays.decorator, (screen) => {
                    OverlayDecorator tar = (screen as OverlayDecorator);
                    if (target == ConstructorMenuTarget.Buildings) {
                        tar.Notify(null, "ConstructionMenu");
                    }
                    Finish();
                });
                break;
            }
        }
    }

    public override void OnUpdate() {
        base.OnUpdate();
        // If no decorator overlay was active on entry, tarOverlay stays null and the action
        // finishes on its first update.
        if ( target == ConstructorMenuTarget.Close) {
            if (tarOverlay == null) {
                Finish();
            }
        }
    }
}
