/*
 * Reports itself as absorbing and selectable. Its entry and selection callbacks do nothing.
 */
using fwp.industries.facebook;
using HutongGames.PlayMaker;
using UnityEngine;

public class MakerCinematicFocus : FsmStateAction, ISelectableAbsorb {
    public bool focus;

    public bool isAbsorb() {
        return true;
    }

    public bool IsSelectable() {
        return true;
    }

    public override void OnEnter() {
        base.OnEnter();
    }

    public void onSelected() {

    }

    public void onUnselected() {

    }
}
