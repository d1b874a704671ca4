/*
 * A cleanable QTE minigame. Launching it resets its counters, queues it for selection, optionally
 * walks the player to a start point, turns on the chosen cleaning animation and launches the QTE.
 * Each sub-QTE success either continues with a progress VFX and sound or, on the last step, marks
 * the game won and passes to the base success handling. The win callback plays the animotion, the
 * cleaned VFX and the success sound, then the sparkles after a delay. Stopping unqueues it and
 * turns the animation off. It also owns the soil visuals and shows at most one at a time.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OisterMinigame_Cleanable : OisterMinigameVillageQte, ISelectableAbsorb
{
    #region [Region] Props:
    /// <summary>
    /// CareActivity_Cleanable uses this as its soil level maximum.
    /// </summary>
    public int SoilVisualLenght => soilVisual.Length;
    #endregion

    #region [Region] Fields:

    [Header("Cleanable Common")]
    [SerializeField] private GameObject[] soilVisual;

    /// <summary>
    /// CareActivity_Cleanable sets this to the number of repetitions it wants; only this class and
    /// its subclasses can read it.
    /// </summary>
    public int Qte_needed { protected get => qte_needed; set => qte_needed = value; }
    [SerializeField, ReadOnly] private int qte_needed = 1;

    /// <summary>
    /// Reset to 0 on launch and on failure.
    /// </summary>
    [SerializeField, ReadOnly] private int qte_cnt;

    SequentialQTE seq_qte;

    [Header("Animation")]
    [Tooltip("Nom de l'animation à lancer pendant ce QTE")]
    [SerializeField] private CareCleanAnim cleanAnimation;
    [Tooltip("si != de null, cet Animotion sera déclenché lors du Success")]
    [SerializeField] private DalteLix.Animotion.ClipAnimotionController animotion;

    [Header("Vfx")]
    [Tooltip("VFX qui sera launch à la reussite d'une étape du QTE")]
    [SerializeField] private ParticleSystem cleaningVfx;
    [Tooltip("VFX qui sera launch lors du Success, cad. la reussite de toutes les étapes du QTE")]
    [SerializeField] private ParticleSystem cleanedVfx;
    [Tooltip("VFX qui sera launch x secondes ares le Success")]
    [SerializeField] private ParticleSystem sparkleVfx;
    [SerializeField] private float delayBeforeEndVFX = 1.4f;

    [Header("Sfx")]
    [SerializeField] private StudioEventEmitter progressSfx;
    [SerializeField] private StudioEventEmitter successSfx;
    #endregion

    #region [Region] Methodes:

    /// <summary>
    /// Each member name is passed as text to the player animation bool, so renaming a member
    /// changes the animation parameter it drives.
    /// </summary>
    public enum CareCleanAnim { sweeping, doing, beakering, souping, mining, water, raking }

    #region [Region] Initialize:
    public override void InitializeMiniGame(float resetTime)
    {
        base.InitializeMiniGame(resetTime);
    }

    public override void ReinitializeAnimation()
    {

    }

    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();
        StartCoroutine(StartMinigame_routine());
    }

    IEnumerator StartMinigame_routine()
    {
        // The counter and the win flag are reset on every launch, so a replay after a win or a
        // failure starts fresh.
        if(qte_cnt != 0) qte_cnt = 0;
        won = false;

        TinySelector.instance.queueSelection(this, true);

        // Without a start position, the player is animated where they stand.
        if(playerStartActPos)
            yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right, 0.75f);

        LanravexController.AnimatePlayerMerlieBool(this.cleanAnimation.ToString(), true);

        LaunchQTE();
    }

    // LANCEMENT QTE
    protected override void LaunchQTE()
    {
        base.LaunchQTE();
    }
    #endregion

    #region [Region] QTE Events
    // WIN CONDITION
    protected override bool GameWon()
    {
        return won;
    }

    /// <summary>
    /// GameWon reads this flag; only OnQteSuccess sets it, and only the launch routine clears it.
    /// </summary>
    bool won = false;
    protected virtual void OnSubSuccess(int subQTE_cnt)
    {
        // A one-step sequence gives 0, so its first sub-success wins; any index at or past the
        // last one also wins.
        int lenght = seq_qte.GetCount() - 1;

        if (subQTE_cnt >= lenght) // if of index mask [1,2,3] = 0,1,2
        {
            OnQteSuccess();
        }
        else
        {
            OnGameContinue();
        }
    }
    protected virtual void OnSubFailure(int cnt) => OnQteFail();

    protected override void OnQteSuccess()
    {
        won = true;
        base.OnQteSuccess();
    }

    // FAIL STATE
    protected override void OnQteFail()
    {
        qte_cnt = 0;
        base.OnQteFail();
    }

    // WIN CALLBACK
    protected override void OnGameWin()
    {
        base.OnGameWin();

        StartCoroutine(WinRoutine());

    }

    IEnumerator WinRoutine()
    {
        // Trigger Animotion
        this.animotion?.Play();

        cleanedVfx?.Play();

        FmodWrapper.Wrapper.playEmitterSFX(successSfx, name + " success");

        yield return new WaitForSeconds(delayBeforeEndVFX);

        sparkleVfx?.Play();
    }

    protected override void OnGameContinue()
    {
        base.OnGameContinue();

        StartCoroutine(ContinueRoutine());
    }

    IEnumerator ContinueRoutine()
    {
        cleaningVfx?.Play();

        FmodWrapper.Wrapper.playEmitterSFX(progressSfx, name + " progress");
        yield return null;
    }

    // FAIL CALLBACK
    protected override void OnGameStop()
    {
        base.OnGameStop();
        TinySelector.instance.unqueueSelection(this);
        LanravexController.AnimatePlayerMerlieBool(this.cleanAnimation.ToString(), false);
    }
    #endregion

    #region VISUAL
    /// <summary>
    /// Level 1 shows the first visual only; level 0, or a level above the length, shows none.
    /// </summary>
    public void ShowAllSoilLevelVisuals(int soilLevel)
    {
        for (int i = 0; i < soilVisual.Length; i++)
        {
            bool state = i == soilLevel - 1;
            soilVisual[i]?.SetActive(state);
        }
    }

    public void HideAllSoilLevelVisuals()
    {
        for (int i = 0; i < soilVisual.Length; i++)
        {
            soilVisual[i]?.SetActive(false);
        }
    }
    #endregion

    #region [Region] ISelectableAbsorb
    /// <summary>
    /// Always absorbs selection and is always selectable; the selection callbacks do nothing.
    /// </summary>
    public bool isAbsorb() {return true;}

    public void onSelected(){}

    public void onUnselected(){}

    public bool IsSelectable() => true;
    #endregion

    protected override string getStamp() { return "[OisterMinigame Cleanable] "; }

    #endregion
}
