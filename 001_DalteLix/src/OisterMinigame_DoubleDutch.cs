/*
 * Double-dutch jump-rope minigame driven by a SineWaveRope. While idle, three NPCs are spawned and
 * each rope jump signal animates NPC C. Launching eases the rope down, swaps C and the player
 * between the spectator and start spots, and rewires the signal so each rope pass fires a QTE.
 * Every success counts a jump toward targetJumps. Stopping reverses the swap and restores the idle
 * rope and handler.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using DalteLix;

public class OisterMinigame_DoubleDutch : OisterMinigameVillageQte,
    ISelectableAbsorb, ISelectable, iTiniesFacebook, fwp.industries.facebook.IFacebook
{
    [Header("DoubleDutch References")]
    [Tooltip("la position de depart du NPC spectateur")]
    [SerializeField] private Transform spectatorPos;
    [Tooltip("Reference au systeme de corde du DoubleDutch")]
    [SerializeField] private SineWaveRope rope;
    [Tooltip("Interface pour afficher les objectifs de cette activit�")]
    [SerializeField] private TextMeshProUGUI goalTxt;
    [Tooltip("Interface pour afficher le background de l'objectif de cette activit�")]
    [SerializeField] private GameObject goalBubble;

    /// <summary>
    /// targetJumps is shown as the starting count in goalTxt. Each success then shows targetJumps
    /// minus successfulJumps, e.g. 5, then 4, 3 and so on.
    /// </summary>
    [Header("DoubleDutch Parameters")]
    [Tooltip("nombre total de jump � realiser pour terminer l'activit�")]
    [SerializeField] private int targetJumps = 5;

    /// <summary>
    /// Reset to zero only at launch; a failed QTE leaves it unchanged.
    /// </summary>
    [Tooltip("nombre de jump reussi � la suite par le joueur")]
    [SerializeField, ReadOnly] private int successfulJumps;

    [SerializeField] private float timeBeforeRecoverAnim = 1.4f;
    
    public SineWaveRope Rope => rope;
    public Transform PlayerStartingPos => playerStartActPos;
    public Transform SpectatorPos => spectatorPos;
    public float TimeBeforeRecoverAnim => timeBeforeRecoverAnim;

    public override void InitializeMiniGame(float resetTime)
    {
        base.InitializeMiniGame(resetTime);
        Create3Lanravex();
        rope.InitializeRope();
        rope.ToggleAnimation(true);
        // Idle wiring: each rope jump signal plays NPC C's "called" animation, but only while no
        // game is in progress.
        rope.onShouldJump += OnReceivedNpcJump;
    }

    private void Create3Lanravex()
    {
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.A, true, TicoutOrder.Flip.Right, "souping"), () => { });
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.B, true, TicoutOrder.Flip.Left, "souping"), () => { });
        // C is created without the souping animation and, once created, is moved to the player
        // start spot.
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.C, false, TicoutOrder.Flip.Right, ""), () => { LanravexController.Move1Merlie(MerlieToCreate.C, playerStartActPos); });
    }

    public override void ReinitializeAnimation()
    {
        rope.InitializeRope();
        rope.ToggleAnimation(true);
        LanravexController.Animate1Merlie(MerlieToCreate.A, "souping", true);
        LanravexController.Animate1Merlie(MerlieToCreate.B, "souping", true);
    }

    public override void KillMiniGame()
    {
        base.KillMiniGame();
        rope.StopAllCoroutines();
        StopAllCoroutines();
    }

    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();
        StartCoroutine(StartMinigame_routine());
    }

    private IEnumerator StartMinigame_routine()
    {
        successfulJumps = 0;

        // The idle NPC handler is detached here and reattached only at the end of
        // StopActivityRoutine, so it never runs alongside the QTE handler.
        rope.onShouldJump -= OnReceivedNpcJump;
        rope.SmoothStop();
        TinySelector.instance.queueSelection(this);
        yield return MoveTiniesForActivity(true);
    
        goalTxt.text = targetJumps.ToString();
        goalBubble.SetActive(true);
        // From here on, every rope jump signal launches a QTE while GameIsInProgress holds.
        rope.onShouldJump += OnReceivedShouldJump;
        rope.ToggleAnimation(true);
        yield return new WaitForSeconds(1f);
        
        LanravexController.Flip1Merlie(MerlieToCreate.C, false);
    }

    private void OnReceivedShouldJump()
    {
        if (GameIsInProgress()) LaunchQTE();
    }

    private void OnReceivedNpcJump()
    {
        if (!GameIsInProgress()) LanravexController.Animate1Merlie(MerlieToCreate.C, "called"); 
    }

    /// <summary>
    /// Uses &gt;=, so the game counts as won from the targetJumps-th success on, e.g. the fifth of
    /// five.
    /// </summary>
    protected override bool GameWon() => successfulJumps >= targetJumps;

    protected override void OnQteSuccess()
    {
        // The jump is counted before the base call, so anything the base checks during this call
        // already sees the new count.
        successfulJumps++;
        goalTxt.text = (targetJumps - successfulJumps).ToString();
        LanravexController.AnimatePlayerMerlieTrigger("called");
        base.OnQteSuccess();
    }

    protected override void OnQteFail()
    {
        LanravexController.AnimatePlayerMerlieTrigger("hit");
        base.OnQteFail();
    }

    protected override void OnGameContinue()
    {
        base.OnGameContinue();
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();
        StopMinigameLogic();
    }

    private void StopMinigameLogic() => StartCoroutine(StopActivityRoutine());

    private IEnumerator StopActivityRoutine()
    {
        // Detached first, so no new QTE fires during the 1.2-second pause before the ending.
        rope.onShouldJump -= OnReceivedShouldJump;
        yield return new WaitForSeconds(1.2f);
        goalBubble.SetActive(false);
        
        // On a loss the rope eases down and the stand-up animation plays before the swap back. A
        // win goes straight to the swap.
        if (!GameWon())
            yield return EndingAnimation_LOSE();
        else
            EndingAnimation_WIN();
        
        yield return MoveTiniesForActivity(false);
        TinySelector.instance.unqueueSelection(this);

        // SmoothStop turned amplitude animation off, so it is switched back on here, and the idle
        // NPC handler is reattached.
        rope.ToggleAnimation(true);
        rope.onShouldJump += OnReceivedNpcJump;
    }

    private void EndingAnimation_WIN()
    {}

    private IEnumerator EndingAnimation_LOSE()
    {
        rope.SmoothStop();
        LanravexController.AnimatePlayerMerlieTrigger("standUpCare");
        yield return new WaitForSeconds(TimeBeforeRecoverAnim);
    }

    private IEnumerator MoveTiniesForActivity(bool starting)
    {
        // Starting sends C to the spectator spot and the player to the start spot; ending does the
        // reverse.
        Transform a = starting ? SpectatorPos : PlayerStartingPos;
        Transform b = starting ? PlayerStartingPos : SpectatorPos;
        LanravexController.Move1Merlie(MerlieToCreate.C, a);
        LanravexController.MovePlayerMerlie(b);
        yield return new WaitForSeconds(1f);
    }

    public bool isAbsorb() => true;
    public void onSelected(){}
    public void onUnselected(){}
    public bool IsSelectable() => true;
    protected override string getStamp() => "[OisterMinigame DoubleDutch] ";
}
