/*
 * Builds a TicoutSetBrainEventReactorActive from the BrainEventReactor component on the chosen
 * game object; reactor must be assigned, since its Value is used without a null check.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerSetBrainEventReactorActive : FsmStateTicoutAction
{
    [CheckForComponent(typeof(BrainEventReactor))]
    public FsmGameObject reactor;

    public FsmBool value;

    protected override Ticout CreateTicout()
    {
        return new TicoutSetBrainEventReactorActive()
        {
            reactor = reactor.Value.GetComponent<BrainEventReactor>(),
            value = value.Value
        };
    }
}
