/*
 * Passes value straight to the checkpoint's UnlockCheckpoint, so one step covers both true and
 * false, then completes.
 */
using DalteLix.Tico;

[System.Serializable]
public class TicoutSetCheckpointActive : Ticout 
{
    public OisterCheckpoint checkpoint;
    public bool value;

    public override void Execute(System.Action onDone) 
    {
        checkpoint.UnlockCheckpoint(value);
        onDone?.Invoke();
    }
}
