/*
 * Runs a bubble QTE in which holding a button grows a bubble sprite, while the HoldButtonQTE is
 * given a randomized success range. Each launch and each new bubble draws the range by shifting
 * baseSuccessRange by one random offset, then sets maxSize to its upper bound plus 0.5. A press
 * starts GrowBubbleCoroutine, which scales the sprite along growthCurve and tints the hint green
 * inside the range and red outside; an early release pops the bubble for a retry. Each QTE success
 * counts toward targetBubbles. On stop, the goal UI and visuals are hidden, the selection queue is
 * released and the sleeping animation ends.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class OisterMinigame_Sieste : OisterMinigameVillageQte, ISelectableAbsorb
{
    #region Bubbles Goal UI
    [Header("Bubbles Goal UI")]
    [Tooltip("Interface pour afficher les objectifs de cette activit�")]
    [SerializeField] private TextMeshProUGUI goalTxt;
    [Tooltip("Interface pour afficher le background de l'objectif de cette activit�")]
    [SerializeField] private GameObject goalBubble;
    #endregion

    [Header("Growing Bubble Feedback")]
    [Tooltip("The visual of the QTE")]
    [SerializeField] private GameObject qteVisualElements;
    [Tooltip("The visual of the Growing Bubble")]
    [SerializeField] private SpriteRenderer bubbleSprite;

    [Tooltip("The visual of the Hint, that is the size you want to reach with your growing Bubble to get a success QTE")]
    [SerializeField] private SpriteRenderer bubbleHintParent;
    [SerializeField] private SpriteRenderer bubbleHint;

    private HoldButtonQTE holdButtonQte => (HoldButtonQTE)qteController;

    #region Bubble Params
    [Header("Bubble Params")]
    [Tooltip("Change this to override the base size of the growing bubble")]
    [SerializeField] private Vector3 originalScale = Vector3.one;
    [Tooltip("the minimum size the growing bubble can be")]
    [SerializeField] private float minSize = 0.1f;
    [Tooltip("the maximum size the growing bubble can be")]
    [SerializeField] private float maxSize = 1.5f;
    [Tooltip("the speed of the growing bubble")]
    [SerializeField] private float growthSpeed = 0.5f;
    [Tooltip("the curve that the progressiv size of the growing bubble will follow")]
    [SerializeField] private AnimationCurve growthCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    #endregion

    #region Success Range Randomization
    [Header("Success Range Randomization")]
    [Tooltip("Define the original progress that the QTE have to reach (x:min, y:max) to consider a success of the QTE")]
    [SerializeField] private Vector2 baseSuccessRange = new Vector2(0.7f, 1.1f);
    [Tooltip("How much to randomly shift the baseSuccessRange (between negativ and positiv value)")]
    [SerializeField] private float randomOffsetAmount = 0.3f;
    [Tooltip("Real progress (with offset) that the QTE have to reach (x:min, y:max) to consider a success of the QTE")]
    [SerializeField][ReadOnly] private Vector2 successRange = new Vector2(1.3f, 1.7f);
    #endregion

    #region NPC Bubble VFX
    [Header("NPC Bubble VFX")]
    [Tooltip("ParticleSystem to use for the NPC Bubbling behavior")]
    [SerializeField] private ParticleSystem npcBubbleVFX;
    #endregion

    #region Player Bubble VFX & SFX
    [Header("Player Bubble VFX & SFX")]
    [Tooltip("ParticleSystem to use for a success Bubble QTE")]
    [SerializeField] private ParticleSystem successBubbleVFX;

    [Tooltip("Sound to use for a Success QTE")]
    [SerializeField] private FMODUnity.StudioEventEmitter successBubbleSFX;
    [Tooltip("Sound to use for a Fail QTE")]
    [SerializeField] private FMODUnity.StudioEventEmitter failBubbleSFX;

    [Tooltip("Color possibility for the Bubbles")]
    [SerializeField] private Color[] bubbleColors;

    [Tooltip("Color index of the current Bubble")]
    [SerializeField][ReadOnly] private int currColorIndex;
    #endregion

    #region Minigame Win Conditions
    [Header("Minigame Win Conditions")]
    [Tooltip("Tell if a Bubble is actualy Growing")]
    [SerializeField][ReadOnly] private bool isBubbleActive = false;
    [Tooltip("Number of success Bubbles the player have to do to Win the MiniGame")]
    [SerializeField] private int targetBubbles = 5;
    [Tooltip("Current number of success Bubbles the player have done in this MiniGame Run")]
    [SerializeField][ReadOnly] private int successfulBubbles = 0;
    #endregion

    #region Coroutines
    /// <summary>
    /// Kept so that a new press can stop an older growth loop.
    /// </summary>
    private Coroutine currentGrowCoroutine;
    /// <summary>
    /// Only one scale tween runs at a time; SetBubbleSize stops the previous one.
    /// </summary>
    private Coroutine bubbleScaleCoroutine;
    #endregion

    #region Init Minigame
    public override void InitializeMiniGame(float resetTime) => base.InitializeMiniGame(resetTime);

    public override void ReinitializeAnimation() { }
    #endregion

    #region Launch Minigame
    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();

        StartCoroutine(StartMinigame_routine());
    }

    private IEnumerator StartMinigame_routine()
    {
        successfulBubbles = 0;
        successRange = GetRandomizedSuccessRange();
        // Keeps the growth ceiling half a unit above the upper bound of the success range.
        maxSize = successRange.y + 0.5f;

        TinySelector.instance.queueSelection(this, true);

        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right,0.75f);

        // Animation Merlie
        LanravexController.AnimatePlayerMerlieBool("sleeping", true);

        UpdateAndDisplayGoal(true);
        ShowQteVisuals(true);
        LaunchQTE();
    }
    #endregion

    #region Minigame logic
    protected override bool GameWon()
      => successfulBubbles >= targetBubbles;

    #region QTE
    protected override void OnQteSuccess()
    {
        // Counted before the base call, so the goal text already shows the lowered remaining
        // count.
        successfulBubbles++;
        UpdateAndDisplayGoal(true);
        base.OnQteSuccess();
    }

    protected override void OnGameContinue()
    {
        base.OnGameContinue();
        // Each continue pops the current bubble as a success, waits 1.5 seconds, then rerolls the
        // range and relaunches the QTE.
        StartCoroutine(NextBubbleRoutine());
    }

    private IEnumerator NextBubbleRoutine()
    {
        PopBubble(true);
        yield return new WaitForSeconds(1.5f);

        // Create a new Bubble
        successRange = GetRandomizedSuccessRange();
        maxSize = successRange.y + 0.5f;

        // Afficher les QTE visuals
        ShowQteVisuals(true);
        LaunchQTE();
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();

        StopMinigameLogic();
    }
    #endregion QTE
    #endregion

    #region Minigame End Logic
    private void StopMinigameLogic()
    {
        UpdateAndDisplayGoal(false);
        ShowQteVisuals(false);
        // The pop plays as a success only on a win; otherwise the fail sound and pop animation
        // run.
        PopBubble(GameWon());

        if (GameWon()) EndingAnimation_WIN();
        else EndingAnimation_LOSE();

        TinySelector.instance.unqueueSelection(this);

        LanravexController.AnimatePlayerMerlieBool("sleeping", false);

    }
    private void EndingAnimation_WIN()
    {
        LanravexController.AnimatePlayerMerlieTrigger("called");
    }
    private void EndingAnimation_LOSE()
    {
    }
    #endregion

    #region NPC Bubble Behavior
    private void NpcBubbleBehavior(bool enable)
    {
        // Plays or stops npcBubbleVFX only when its state differs from the one requested.
        if (enable && !npcBubbleVFX.isPlaying)
            npcBubbleVFX.Play();
        else if (!enable && npcBubbleVFX.isPlaying)
            npcBubbleVFX.Stop();
    }
    #endregion

    #region QTE Logic

    protected override void LaunchQTE()
    {
        // The range must be pushed before every base launch, since it is rerolled for each bubble.
        holdButtonQte.SuccessRange = successRange;
        base.LaunchQTE();
    }
    protected override void SubToQteController()
    {
        base.SubToQteController();

        holdButtonQte.pressedDown += StartBubbleGrowth;

        // An early release pops the bubble without counting a success.
        holdButtonQte.pressUpEarly += RetryCurrentBubble;
    }
    protected override void UnsubToQteController()
    {
        base.UnsubToQteController();

        holdButtonQte.pressedDown -= StartBubbleGrowth;
        holdButtonQte.pressUpEarly -= RetryCurrentBubble;
    }

    private void RetryCurrentBubble()
    {
        PopBubble();
    }

    private void StartBubbleGrowth()
    {
        // Any previous loop is stopped, so two growth loops never drive the sprite at the same
        // time.
        if (currentGrowCoroutine != null)
            StopCoroutine(currentGrowCoroutine);

        currentGrowCoroutine = StartCoroutine(GrowBubbleCoroutine());
    }

    private void StopBubbleGrowth()
    {
        if (currentGrowCoroutine != null)
        {
            StopCoroutine(currentGrowCoroutine);
            currentGrowCoroutine = null;
        }
    }
    #endregion

    #region UI Showing
    private void ShowQteVisuals(bool value)
    {
        qteVisualElements.SetActive(value);
        // The hint is scaled to the lower success bound plus 0.1; for example, a lower bound of
        // 0.5 gives 0.6 times originalScale.
        bubbleHintParent.transform.localScale = originalScale * (successRange.x + 0.1f);
        bubbleHint.color = Color.white;
    }

    private void UpdateAndDisplayGoal(bool display)
    {
        // Shows the bubbles still needed; for example, a target of 5 with 2 done shows 3.
        goalTxt.text = (targetBubbles - successfulBubbles).ToString();
        goalBubble.SetActive(display);
    }
    #endregion

    #region Bubble Growth Logic
    private void PopBubble(bool success = false)
    {
        isBubbleActive = false;
        StopBubbleGrowth();
        StartCoroutine(PopEffectCoroutine(success));
    }

    private IEnumerator PopEffectCoroutine(bool success)
    {
        // A success shrinks back over half a second; a failure snaps back, because the pop
        // animation has already set the scale.
        float toMinSizeDuration = success ? 0.5f : 0f;

        if (success)
        {
            FloatSuccessBubble();
        }
        else
        {
            yield return StartCoroutine(PopAnimationCoroutine());
        }

        // Fade and Reset to default size
        SetBubbleSize(minSize, toMinSizeDuration);
    }

    private void FloatSuccessBubble()
    {
        // A success only plays the micro reward sound here.
        LaunchMicroRewardSFX();
    }

    private IEnumerator PopAnimationCoroutine()
    {
        FmodWrapper.Wrapper.playEmitterSFX(failBubbleSFX, name);
        Vector3 startScale = bubbleSprite.transform.localScale;
        for (float t = 0; t < 0.1f; t += Time.deltaTime)
        {
            // Grows the sprite by up to 20% over 0.1 seconds; for example, t = 0.05 gives 1.1
            // times the start scale, after which it snaps to minSize.
            float scaleMult = 1 + (t / 0.1f) * 0.2f;
            bubbleSprite.transform.localScale = startScale * scaleMult;
            yield return null;
        }
        bubbleSprite.transform.localScale = originalScale * minSize;
    }

    private IEnumerator GrowBubbleCoroutine()
    {
        isBubbleActive = true;
        float currentTime = 0f;

        currColorIndex = Random.Range(0, bubbleColors.Length);
        bubbleSprite.color = bubbleColors[currColorIndex];
        // Resets instantly to minSize before the loop starts.
        SetBubbleSize(minSize);

        while (isBubbleActive)
        {
            currentTime += Time.deltaTime;

            // Calculate the progress based on time and then use the curve to influence the speed of growth
            float normalizedProgress = Mathf.Clamp01(currentTime * growthSpeed / (maxSize - minSize));
            float curveProgress = growthCurve.Evaluate(normalizedProgress);

            // Map the curve progress to the scale range (min to max)
            float currentSize = Mathf.Lerp(minSize, maxSize, curveProgress);

            // Set the size using the lerped value
            SetBubbleSize(currentSize);
            // The hint colour is judged from the controller's TimeProgress, not from the bubble's
            // visual size.
            float elapsedTime = holdButtonQte.TimeProgress;

            bool isInSuccessRange = elapsedTime >= successRange.x && elapsedTime <= successRange.y;
            bubbleHint.color = isInSuccessRange ? Color.green : Color.red;

            yield return null;
        }

        // Reset the bubble size
        SetBubbleSize(minSize);
        bubbleHint.color = Color.white;
    }
    private Vector2 GetRandomizedSuccessRange()
    {
        // The float Random.Range includes both ends. One offset shifts both bounds, so with the
        // defaults the range keeps its width of 0.4.
        float randomOffset = Random.Range(-randomOffsetAmount, randomOffsetAmount);
        return new Vector2(
            baseSuccessRange.x + randomOffset,
            baseSuccessRange.y + randomOffset
        );
    }
    #endregion

    #region Helper Function
    private void SetBubbleSize(float targetSize, float duration = 0f)
    {
        if (bubbleScaleCoroutine != null)
            StopCoroutine(bubbleScaleCoroutine);

        bubbleScaleCoroutine = StartCoroutine(ScaleBubble(targetSize, duration));
    }

    private IEnumerator ScaleBubble(float targetSize, float duration)
    {
        Vector3 startScale = bubbleSprite.transform.localScale;
        Vector3 endScale = originalScale * targetSize;
        float elapsed = 0f;

        // The duration is only used as a divisor inside the loop, and the loop is skipped when the
        // duration is zero.
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;
            bubbleSprite.transform.localScale = Vector3.Lerp(startScale, endScale, t);
            yield return null;
        }

        bubbleSprite.transform.localScale = endScale;
    }
    #endregion

    //bool yes absorbe
    public bool isAbsorb()
    {
        return true;
    }

    public void onSelected()
    {
    }
    public void onUnselected()
    {
    }
    public bool IsSelectable()
    {
        return true;
    }
    #region Debug
    protected override string getStamp() => "[OisterMinigame Sieste] ";
    #endregion
}
