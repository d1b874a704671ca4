/*
 * Runs two ticouts directly, first unlocking the given power and then travelling from the gym with
 * it, then finishes.
 */
using HutongGames.PlayMaker;

using DalteLix.Tico;

public class MakerTravelFromGym : FsmStateAction
{
    public GameplayFeaturePower power;

    public override void OnEnter()
    {
        base.OnEnter();
        new TicoutUnlockFeaturePower() { featPower = this.power }.Execute();
        new TicoutTravelFromGym() { power = this.power }.Execute();
        this.Finish();
    }
}
