/*
 * Plays a timeline on the brain's child PlayableDirector, optionally walking it to a start
 * transform first. The sequence runs as a fire-and-forget async task, so OrderTo returns at once.
 * onDone fires only after the director reports it has stopped.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Playables;

[System.Serializable]
public class TicoutOrderToPlayTimeline : TicoutOrder
{
    public Transform startPosition;

    public PlayableAsset playableAsset;

    protected override void OrderTo(BrainBase brain, System.Action onDone)
    {
        OrderToAsync(brain, onDone).Forget();
    }

    async UniTaskVoid OrderToAsync(BrainBase brain, System.Action onDone)
    {
        if(startPosition != null)
        {
            await GoToStartPosition(brain);
        }

        await PlayTimeline(brain);

        onDone?.Invoke();
    }

    UniTask GoToStartPosition(BrainBase brain)
    {
        KappaController controller = brain.GetConcreteCapacityOfType<KappaController>();

        MastaGoToAI _goToAI = controller.GetStateOfType<MastaGoToAI>();

        bool atDestination = false;

        // The brain walks at motion 0.5. Arrival sets a local flag, and the returned task checks
        // that flag each frame.
        _goToAI.SetDestination(
            startPosition,

            0.5f,

            () =>
            {
                atDestination = true;
            }
        );

        controller.SetState(_goToAI);

        return UniTask.WaitUntil(() => atDestination);
    }

    UniTask PlayTimeline(BrainBase brain)
    {
        PlayableDirector _director = brain.GetComponentInChildren<PlayableDirector>();

        bool completed = false;

        // The handler is declared before it is assigned so the lambda can refer to itself. It
        // unsubscribes on the first stop, which leaves no handler behind for later plays.
        System.Action<PlayableDirector> onDirectoryStopped = null;

        onDirectoryStopped = (PlayableDirector director) =>
        {
            director.stopped -= onDirectoryStopped;
            completed = true;
        };

        _director.stopped += onDirectoryStopped;

        _director.Play(playableAsset);

        return UniTask.WaitUntil(() => completed);
    }

}
