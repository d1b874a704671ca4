/// <summary>
/// Passes the disabled flag, true by default, to SaveMgr.lockSaving and finishes at once.
/// </summary>
public class MakerSaveDisable : HutongGames.PlayMaker.FsmStateAction
{
    public bool disabled = true;
    public override void OnEnter()
    {
        base.OnEnter();
        SaveMgr.lockSaving(this.disabled);
        base.Finish();
    }
}
