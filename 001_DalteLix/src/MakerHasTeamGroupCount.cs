/*
 * Counts the KappaCircusProxy capacities of the selected brain and sends eventEqualMore when the
 * count reaches targetCount, else eventLess. Example: a count of 3 with a target of 3 takes
 * eventEqualMore.
 */
using System.Linq;

public class MakerHasTeamGroupCount : HutongGames.PlayMaker.FsmStateAction
{
    public BrainSelector candidate;
    public int targetCount;

    public HutongGames.PlayMaker.FsmEvent eventEqualMore;
    public HutongGames.PlayMaker.FsmEvent eventLess;
    public override void OnEnter()
    {
        base.OnEnter();

        int count = this.candidate.Get().GetCapacityOfType<KappaCircusProxy>().Count();

        UnityEngine.Debug.Log("circus:" + count + " >= aim:" + this.targetCount);
        base.Fsm.Event(count >= this.targetCount ? this.eventEqualMore : this.eventLess);
    }
}
