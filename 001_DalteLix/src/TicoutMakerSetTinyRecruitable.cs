/*
 * Builds a ticout that sets whether the selected tiny is recruitable, reading the FSM bool once at
 * creation.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetTinyRecruitable : FsmStateTicoutAction
{
    public BrainSelector tiny;
    public FsmBool value;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetTinyRecruitable
        {
            tiny = tiny, value = value.Value
        };
    }
}
