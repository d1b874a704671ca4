/*
 * Reads a localization for its fixed UID into a private field and finishes on entry; OnUpdate also
 * calls Finish.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class MakerCallDiscovery : FsmStateAction {

    private string locaUID = "ui_uid_prout";
    private string locaResult = "";

    public bool waitForFeedbackEnding = false;
    public GameplayFeaturePower power;

    public override void OnEnter() {
        base.OnEnter();
        locaResult = TiniesLocalizationQuery.extractLocalization(locaUID);

        Finish();
    }

    public override void OnUpdate() {
        base.OnUpdate();
        Finish();
    }
}
