/*
 * Runs a hold-to-grow bubble minigame: while the player holds the button, a bubble sprite grows
 * each frame, and the controller judges each hold against a randomized progress window. The launch
 * routine and every continue randomize the window, derive maxSize from it, resize the hint and
 * push the window into the HoldButtonQTE before launching. Controller events start the grow
 * coroutine on press and pop the bubble on an early release. Each success adds to
 * successfulBubbles until targetBubbles is reached. On stop, the bubble floats away or pops
 * depending on GameWon, selection is released and the NPC bubble effect resumes.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class OisterMinigame_Bubbles : OisterMinigameVillageQte, ISelectableAbsorb, ISelectable, iTiniesFacebook
{

    /// <summary>
    /// Casts the shared controller on every access; an InvalidCastException follows if
    /// qteController is not a HoldButtonQTE.
    /// </summary>
    private HoldButtonQTE holdButtonQte => (HoldButtonQTE)qteController;

    [Header("Bubble Params")]

    [Tooltip("Change this to override the base size of the growing bubble")]
    [SerializeField] private Vector3 originalScale = Vector3.one;
    [Tooltip("the minimum size the growing bubble can be")]
    [SerializeField] private float minSize = 0.1f; // Taille du rond au début
    [Tooltip("the maximum size the growing bubble can be")]
    [SerializeField] private float maxSize = 1.5f; // Taille "winnable"
    [Tooltip("the speed of the growing bubble")]
    [SerializeField] private float growthSpeed = 0.5f; // Vitesse de croissance
    [Tooltip("the curve that the progressiv size of the growing bubble will follow")]
    [SerializeField] private AnimationCurve growthCurve = AnimationCurve.Linear(0, 0, 1, 1); // Courbe de croissance

    [Header("Success Range Randomization")]

    [Tooltip("Define the original progress that the QTE have to reach (x:min, y:max) to consider a success of the QTE")]
    [SerializeField] private Vector2 baseSuccessRange = new Vector2(0.7f, 1.1f);

    [Tooltip("How much to randomly shift the baseSuccessRange (between negativ and positiv value)")]
    [SerializeField] private float randomOffsetAmount = 0.3f;

    [Tooltip("Real progress (with offset) that the QTE have to reach (x:min, y:max) to consider a success of the QTE")]
    [SerializeField, ReadOnly] private Vector2 successRange = new Vector2(1.3f, 1.7f);

    [Header("Bubbles Goal UI")]

    [Tooltip("Interface pour afficher les objectifs de cette activité")]
    [SerializeField] private TextMeshProUGUI goalTxt;
    [Tooltip("Interface pour afficher le background de l'objectif de cette activité")]
    [SerializeField] private GameObject goalBubble;

    [Tooltip("Number of success Bubbles the player have to do to Win the MiniGame")]
    [SerializeField] private int targetBubbles = 5;

    [Header("Growing Bubble Feedback")]

    [Tooltip("The visual of the QTE")]
    [SerializeField] private GameObject qteVisualElements;
    [Tooltip("The visual of the Growing Bubble")]
    [SerializeField] private SpriteRenderer bubbleSprite;
    [Tooltip("The visual of the Hint, that is the size you want to reach with your growing Bubble to get a success QTE")]
    [SerializeField] private SpriteRenderer bubbleHint;

    [Header("NPC Bubble VFX")]

    [Tooltip("ParticleSystem to use for the NPC Bubbling behavior")]
    [SerializeField] private ParticleSystem npcBubbleVFX;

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
    [SerializeField, ReadOnly] private int currColorIndex;

    [Header("Minigame Win Conditions")]
    [Tooltip("Tell if a Bubble is actualy Growing")]
    [SerializeField, ReadOnly] private bool isBubbleActive = false;
    [Tooltip("Current number of success Bubbles the player have done in this MiniGame Run")]
    [SerializeField, ReadOnly] private int successfulBubbles;

    /// <summary>
    /// Kept so that a new press or a pop can stop the running grow loop before anything else
    /// changes the bubble.
    /// </summary>
    private Coroutine currentGrowCoroutine;

    public override void InitializeMiniGame(float resetTime)
    {
        base.InitializeMiniGame(resetTime);

        // The NPC effect starts here, pauses while the player plays, and is resumed by
        // StopMinigameLogic.
        NpcBubbleBehavior(true);

        LanravexController.Create1Merlie(new MerlieCreatorTemplate()
        {
            merlie = MerlieToCreate.A,
            flip = TicoutOrder.Flip.Left,
            animToPlay = "lyingDown"
        },
        () =>
        { });
    }

    public override void ReinitializeAnimation()
    {
        NpcBubbleBehavior(true);
        LanravexController.Animate1Merlie(MerlieToCreate.A, "lyingDown", true);
    }

    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();

        StartCoroutine(StartMinigame_routine());
    }

    private IEnumerator StartMinigame_routine()
    {
        successfulBubbles = 0;
        // The range must be randomized before maxSize is derived and before ShowQteVisuals and
        // LaunchQTE read it; for example, a range of (0.9, 1.3) gives a maxSize of 1.8.
        successRange = GetRandomizedSuccessRange();
        maxSize = successRange.y + 0.5f; //To always have a little more of visual space then the max successRange
        NpcBubbleBehavior(false);

        TinySelector.instance.queueSelection(this, true);
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right);
        LanravexController.AnimatePlayerMerlieBool("lyingDown", true);
        UpdateAndDisplayGoal(true);
        ShowQteVisuals(true);
        LaunchQTE();
    }

    protected override bool GameWon()
    {
        return successfulBubbles >= targetBubbles;
    }

    protected override void OnQteSuccess()
    {
        // The count and the goal text are updated before the base handler runs, so that handler
        // already sees the new total.
        successfulBubbles++;
        UpdateAndDisplayGoal(true);
        base.OnQteSuccess();
    }

    protected override void OnGameContinue()
    {
        base.OnGameContinue();
        StartCoroutine(NextBubbleRoutine());
    }

    private IEnumerator NextBubbleRoutine()
    {
        // The finished bubble floats off as a success, and the 1.5 s pause lets that effect play
        // before a new window and bubble appear.
        PopBubble(true);
        yield return new WaitForSeconds(1.5f);

        successRange = GetRandomizedSuccessRange();
        maxSize = successRange.y + 0.5f; //To always have a little more of visual space then the max successRange

        ShowQteVisuals(true);
        LaunchQTE();
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();
        StopMinigameLogic();
    }

    private void StopMinigameLogic()
    {
        UpdateAndDisplayGoal(false);
        ShowQteVisuals(false);
        // GameWon picks the effect: a floating success bubble on a win, and the pop animation
        // otherwise.
        PopBubble(GameWon());

        if (GameWon())
        {
            EndingAnimation_WIN();
        }
        else
        {
            EndingAnimation_LOSE();
        }

        TinySelector.instance.unqueueSelection(this);
        LanravexController.AnimatePlayerMerlieBool("lyingDown", false);
        NpcBubbleBehavior(true);
    }

    private void EndingAnimation_WIN()
    {
        LanravexController.AnimatePlayerMerlieTrigger("called");
    }

    private void EndingAnimation_LOSE() { }

    private void NpcBubbleBehavior(bool enable)
    {
        // The isPlaying checks stop repeated calls from restarting a running effect; the early
        // return skips the stop check once the effect has been started.
        if (enable && !npcBubbleVFX.isPlaying)
        {
            npcBubbleVFX.Play();
            return;
        }

        if (!enable && npcBubbleVFX.isPlaying)
        {
            npcBubbleVFX.Stop();
        }
    }

    protected override void LaunchQTE()
    {
        // The controller must hold the current window before the base launch so that its judgement
        // matches the hint.
        holdButtonQte.SuccessRange = successRange;
        base.LaunchQTE();
    }
    protected override void SubToQteController()
    {
        base.SubToQteController();

        // pressedDown starts growth, and pressUpEarly pops the bubble without counting it, leaving
        // successRange unchanged so the same window can be tried again.
        holdButtonQte.pressedDown += StartBubbleGrowth;
        holdButtonQte.pressUpEarly += RetryCurrentBubble;
    }

    protected override void UnsubToQteController()
    {
        base.UnsubToQteController();

        // Mirrors SubToQteController; without these removals, a later subscription would add a
        // second call for each event.
        holdButtonQte.pressedDown -= StartBubbleGrowth;
        holdButtonQte.pressUpEarly -= RetryCurrentBubble;
    }

    private void RetryCurrentBubble()
    {
        PopBubble();
    }

    private void StartBubbleGrowth()
    {
        // Stopping the old loop first keeps a single grow loop running, even if pressedDown fires
        // twice.
        if (currentGrowCoroutine != null)
        {
            StopCoroutine(currentGrowCoroutine);
        }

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

    private void ShowQteVisuals(bool value)
    {
        qteVisualElements.SetActive(value);
        // The hint scale sits just above the start of the window: with successRange.x at 0.9, it
        // is 1.0 times originalScale.
        bubbleHint.transform.localScale = originalScale * (successRange.x + 0.1f);
        bubbleHint.color = Color.white;
    }

    private void UpdateAndDisplayGoal(bool display)
    {
        // Shows how many bubbles remain; for example, a target of 5 with 2 done shows 3.
        goalTxt.text = (targetBubbles - successfulBubbles).ToString();
        goalBubble.SetActive(display);
    }

    #region Bubble Methods
    private void PopBubble(bool success = false)
    {
        // Growth ends at once because the coroutine is stopped rather than left to exit, so the
        // size reset after its loop does not run, and PopEffectCoroutine resets the size instead.
        isBubbleActive = false;
        StopBubbleGrowth();

        StartCoroutine(PopEffectCoroutine(success));
    }

    private IEnumerator PopEffectCoroutine(bool success)
    {
        #region FX

        // A success floats away immediately, while a failure waits for the pop animation, so
        // minSize is applied only after the pop has finished.
        if (success)
        {
            FloatSuccessBubble();
        }
        else
        {
            yield return StartCoroutine(PopAnimationCoroutine());
        }

        #endregion

        SetBubbleSize(minSize);
    }

    private void FloatSuccessBubble()
    {
        FmodWrapper.Wrapper.playEmitterSFX(successBubbleSFX, name);
        LaunchMicroRewardSFX();

        // MainModule writes through to the particle system, but MinMaxGradient is a struct, so it
        // is copied, edited and assigned back for the new color to apply.
        ParticleSystem.MainModule mainModule = successBubbleVFX.main;
        
        ParticleSystem.MinMaxGradient particleSystemGradient = mainModule.startColor;
        // Particles start at twice the bubble's current x scale; for example, a bubble at 0.95
        // gives a start size of 1.9.
        mainModule.startSize = bubbleSprite.transform.localScale.x * 2;
        particleSystemGradient.color = bubbleColors[currColorIndex];
        mainModule.startColor = particleSystemGradient;
        
        successBubbleVFX.Play();
    }

    private IEnumerator PopAnimationCoroutine()
    {
        FmodWrapper.Wrapper.playEmitterSFX(failBubbleSFX, name);

        Vector3 startScale = bubbleSprite.transform.localScale;

        // Over 0.1 s the bubble swells toward 120 percent of its start scale (the factor is 1.1 at
        // t = 0.05); the loop stops before t reaches 0.1, and the size then snaps to minSize.
        for (float t = 0; t < 0.1f; t += UnityEngine.Time.deltaTime)
        {
            float scaleFactor = 1 + (t / 0.1f) * 0.2f;
            bubbleSprite.transform.localScale = startScale * scaleFactor;
            yield return null;
        }

        bubbleSprite.transform.localScale = originalScale * minSize;
    }

    private IEnumerator GrowBubbleCoroutine()
    {
        isBubbleActive = true;
        float currentTime = 0f;

        // The integer Random.Range excludes its maximum, so every index is valid for a non-empty
        // array.
        currColorIndex = UnityEngine.Random.Range(0, bubbleColors.Length);
        bubbleSprite.color = bubbleColors[currColorIndex];

        SetBubbleSize(minSize);

        while (isBubbleActive)
        {
            currentTime += UnityEngine.Time.deltaTime;
            // Progress advances by growthSpeed per second across the size span: with minSize 0.1,
            // maxSize 1.8 and speed 0.5, the span of 1.7 is covered in 3.4 s, and at 1.7 s a
            // linear curve gives a size of 0.95.
            float lerpFactor = Mathf.Clamp01(currentTime * growthSpeed / (maxSize - minSize));
            float curveValue = growthCurve.Evaluate(lerpFactor);
            float newSize = Mathf.Lerp(minSize, maxSize, curveValue);

            SetBubbleSize(newSize);

            // The hint color follows the controller's TimeProgress, not the sprite size, checked
            // against the same window the controller received.
            float bubbleBestScale = holdButtonQte.TimeProgress;
            bool bestSize = bubbleBestScale >= successRange.x && bubbleBestScale <= successRange.y;
            bubbleHint.color = bestSize ? Color.green : Color.red;

            yield return null;
        }

        SetBubbleSize(minSize);
        bubbleHint.color = Color.white;
    }

    private Vector2 GetRandomizedSuccessRange()
    {
        // The float Random.Range includes both ends, so by default the offsets lie in [-0.3, 0.3];
        // an offset of 0.2 turns (0.7, 1.1) into (0.9, 1.3).
        float randomOffset = UnityEngine.Random.Range(-randomOffsetAmount, randomOffsetAmount);
        return new Vector2(baseSuccessRange.x + randomOffset, baseSuccessRange.y + randomOffset);
    }

    private void SetBubbleSize(float size)
    {
        bubbleSprite.transform.localScale = originalScale * size;
    }

    #endregion

    #region SelectableAbsorb

    /// <summary>
    /// Absorbing selection that always reports itself selectable and does nothing on select or
    /// unselect.
    /// </summary>
    public bool isAbsorb() => true;

    public void onSelected() { }

    public void onUnselected() { }

    public bool IsSelectable() => true;

    #endregion

    protected override string getStamp()
    {
        return "[OisterMinigame Bubble] ";
    }
}
