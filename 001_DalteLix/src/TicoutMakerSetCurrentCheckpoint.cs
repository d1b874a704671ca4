/*
 * Builds a TicoutSetCurrentCheckpoint from the OisterCheckpoint on the chosen game object; an
 * unassigned object gives a null checkpoint instead of an exception.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetCurrentCheckpoint : FsmStateTicoutAction
{
    [CheckForComponent(typeof(OisterCheckpoint))]
    public FsmGameObject checkpointToPromote;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetCurrentCheckpoint()
        {
            checkpointToPromote = checkpointToPromote.Value?.GetComponent<OisterCheckpoint>(),
        };
    }
}
