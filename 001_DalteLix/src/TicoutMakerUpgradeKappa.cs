/*
 * Builds a ticout that upgrades the named kappa on the selected brain, reading the name once at
 * creation.
 */
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerUpgradeKappa : FsmStateTicoutAction
{
    public BrainSelector brain;
    public FsmString kappaToUpgrade;

    protected override Ticout CreateTicout()
    {
        return new TicoutUpgradeKappa
        {
            brain = brain,
            kappaToUpgrade = kappaToUpgrade.Value
        };
    }
}
