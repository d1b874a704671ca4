/*
 * Builds a ticout that sets whether the selected tiny is selectable, reading the FSM bool once at
 * creation.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetTinySelectable : FsmStateTicoutAction
{
    public BrainSelector tiny;
    public FsmBool value;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetTinySelectable
        {
            tiny = tiny, value = value.Value
        };
    }
}
