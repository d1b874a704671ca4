/*
 * Expresses when the cartographer holds something for the watcher. It offers carto_first when
 * there is no other dialog content but something for the cartographer. A run solves new hints and
 * then shows the map reveal feedback. Each check needs a save.
 */
using System.Collections;
using UnityEngine;

public class OisterActivityObservatory : OisterActivityBuilding
{
    [Localization(TiniesLanguages.SheetIdentity.chara)]
    public string carto_first;

    protected override bool EvalMustExpress()
    {
        if (SaveMgr.HasSave && GlobalCartographer.Instance.hasSomethingForWatcher()) return true;
        return base.EvalMustExpress();
    }
    protected override void evalOverrides()
    {
        base.evalOverrides();
        if (SaveMgr.HasSave && MustDialogNoContent() && GlobalCartographer.Instance.hasSomethingForCarto())
            pileOverrideDialog(carto_first);
    }
    protected override IEnumerator ExecBuildingActivity()
    {
        yield return null;

        GlobalCartographer.Instance.ObservatorSolveNewHints();
        CommonUiMgr.instance.discoveryFeedback.callMapReveal(false, true);
    }
}
