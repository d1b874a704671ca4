/*
 * Makes the given checkpoint the current respawn point, skipping a null reference, then completes
 * immediately.
 */
using DalteLix.Tico;

[System.Serializable]
public class TicoutSetCurrentCheckpoint : Ticout 
{
    public OisterCheckpoint checkpointToPromote;

    public override void Execute(System.Action onDone) 
    {
        checkpointToPromote?.SetAsCurrentRespawnPoint();
        onDone?.Invoke();
    }
}
