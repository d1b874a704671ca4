/*
 * Waits for hints to disappear. With no uids listed, it finishes once no hint is visible at all;
 * otherwise it finishes once none of the listed hints is visible. Uids that resolve to no hint
 * count as hidden.
 */
using HutongGames.PlayMaker;

public class MakerWaitForHint : FsmStateAction
{
    public string[] hintsSpecifics;

    public override void OnEnter()
    {
        base.OnEnter();
        // A non-empty list is not tested here; its first check happens on the next update.
        if (hintsSpecifics.Length == 0 && CommonUiMgr.instance.hints.AnyHintVisible == false)
        {
            Finish();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (hintsSpecifics.Length == 0)
        {
            if (CommonUiMgr.instance.hints.AnyHintVisible == false)
            {
                Finish();
            }
            return;
        }
        int countHintVisible = 0;
        foreach (var uid in this.hintsSpecifics)
        {
            UiHintPrompt hint = CommonUiMgr.instance.hints.getHint(uid);
            if (hint != null && hint.isVisible())
            {
                countHintVisible++;
            }
        }
        if (countHintVisible <= 0)
        {
            Finish();
        }
    }
}
