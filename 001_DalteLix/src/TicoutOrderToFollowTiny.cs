/*
 * Switches a brain into its enhanced follow-target state, aimed at the selected brain. Run and
 * reach distances come from its formation balancing data, and the target's realtime path is reused
 * when it has one.
 */
using DalteLix.Singleton;
using UnityEngine;

[System.Serializable]
public class TicoutOrderToFollowTiny : TicoutOrder
{
    public BrainSelector brainToFollow;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        KappaController _controller = brain.GetConcreteCapacityOfType<KappaController>();

        MastaEnhancedFollowTargetAI _followAI = _controller.GetStateOfType<MastaEnhancedFollowTargetAI>();

        DataFormations _balancing = brain.GetConcreteCapacityOfType<KappaBalancing>().GetChunkOfData<DataFormations>();

        // The motion cap is fixed at 1 here and does not come from a pace.
        _followAI.maxMotion = 1;
        _followAI.distanceFromWhichToRun = _balancing.distanceFromWhichToRun;
        _followAI.distanceFromTargetToReach = _balancing.distanceFromTargetToReach;

        BrainBase brainToFollow_instance = brainToFollow.Get();

        // A null selection leaves both target and known path null.
        _followAI.target = brainToFollow_instance?.transform;
        _followAI.targetKnownPath = brainToFollow_instance?.GetConcreteCapacityOfType<KappaPathInfo>()?.GetRealtimePath();

        _controller.SetState(_followAI);

        // This completes right away; the following goes on after onDone.
        onDone?.Invoke();
    }
}
