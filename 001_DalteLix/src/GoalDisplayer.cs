/*
 * Shows the active quest's current prompt as an animated goal text whenever the quest event fires
 * for the active quest. Each update cancels the previous update's token and rewinds the animation,
 * then sets and plays the new text. If stayVisibleFor is above zero, the text is rewound again
 * after that many seconds.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using DalteLix.Anify;
using DalteLix.Singleton;
using TMPro;
using UnityEngine;


public class GoalDisplayer : TiniesObject
{
    [SerializeField]
    private TextMeshProUGUI goal;

    [SerializeField]
    [SerializeReference, SubclassSelector]
    private UniversalAnimator appearanceAnim;

    [SerializeField]
    [Min(0)]
    [Tooltip("If set to 0 the goal stay visible forever")]
    private float stayVisibleFor;

    private CancellationTokenSource cts;

    protected override void setupInternal()
    {
        base.setupInternal();
        Singleton<SaintExupery>.instance.questEventTriggered += OnQuestEventTriggered;
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        Singleton<SaintExupery>.instance.questEventTriggered -= OnQuestEventTriggered;
    }

    private void OnQuestEventTriggered(object sender, QuestEventArgs e)
    {
        if (!e.concernsActiveQuest) { return; }

        UpdateGoal(e.quest.GetCurrentPrompt());
    }

    private void UpdateGoal(string newGoal)
    {
        UpdateText(newGoal).Forget();
    }

    private async UniTaskVoid UpdateText(string newText)
    {
        // Cancelling the previous token stops its pending rewind, play or delay, so only the
        // latest goal keeps animating.
        cts?.Cancel();
        cts?.Dispose();
        cts = new CancellationTokenSource();

        await appearanceAnim.RewindAsync(cts.Token);

        // Blank or whitespace text only rewinds the animation and leaves the old text in place.
        if (!string.IsNullOrWhiteSpace(newText))
        {
            goal.text = newText;
            await appearanceAnim.PlayAsync(cts.Token);

            if(stayVisibleFor > 0f)
            {
                // Seconds become milliseconds: 2.5 becomes 2500 ms.
                await UniTask.Delay((int)(stayVisibleFor * 1000f), false, PlayerLoopTiming.Update, cts.Token);
                appearanceAnim.Rewind();
            }
        }

        cts.Dispose();
        cts = null;
    }
}
