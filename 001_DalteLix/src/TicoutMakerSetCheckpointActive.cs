/*
 * Builds a TicoutSetCheckpointActive from the OisterCheckpoint component on the chosen game
 * object; when no object is assigned, the null-conditional gives a null checkpoint.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetCheckpointActive : FsmStateTicoutAction
{
    [CheckForComponent(typeof(OisterCheckpoint))]
    public FsmGameObject checkpoint;
    public FsmBool value;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetCheckpointActive()
        {
            checkpoint = checkpoint.Value?.GetComponent<OisterCheckpoint>(),
            value = value.Value
        };
    }
}
