/*
 * Builds a TicoutSetFindable from an FSM object and a bool; the as cast gives a null findable when
 * the object is not an OisterFindable.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetFindable : FsmStateTicoutAction
{
    [ObjectType(typeof(OisterFindable))]
    public FsmObject findable;

    public FsmBool value;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetFindable()
        {
            findable = findable.Value as OisterFindable,
            value = value.Value
        };
    }
}
