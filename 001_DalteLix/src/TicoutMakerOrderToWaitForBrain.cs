/*
 * Builds a TicoutOrderToWaitForBrain that holds the brain selector to wait for and a waiting
 * distance that defaults to 3.
 */
using HutongGames.PlayMaker;

public class TicoutMakerOrderToWaitForBrain : FsmStateTicoutOrderAction
{
    public BrainSelector brainToWaitFor;
    public FsmFloat distanceFromWhichToWait = 3;

    protected override TicoutOrder CreateOrder()
    {
        return new TicoutOrderToWaitForBrain()
        {
            brainToWaitFor = brainToWaitFor,
            distanceFromWhichToWait = distanceFromWhichToWait.Value
        };
    }
}
