/*
 * Puddle minigame that spawns NPC A in the cairning animation, turns the player to face right and
 * fires QTEs 8.5 seconds apart until three succeed. A win plays the call animation and hides the
 * care trigger; a loss ends with no animation.
 */
using System.Collections;
using fwp.industries.facebook;
using UnityEngine;

/// <summary>
/// Puddle game: copies Fetch's flow; each QTE success increments fetched until fetchTarget is reached.
/// </summary>
public class OisterMinigame_Flaque : OisterMinigameVillageQte,
    ISelectableAbsorb, ISelectable, iTiniesFacebook, IFacebook
{
    [SerializeField] private OisterCareTrigger trigger;
    [SerializeField] private Transform antStart;
    [SerializeField] private Transform antEnd;
    [SerializeField] private float moveDuration;

    /// <summary>
    /// Read-only in the Inspector; three successes win.
    /// </summary>
    [SerializeField, ReadOnly] private int fetchTarget = 3;
    [SerializeField, ReadOnly] private int fetched;

    public override void InitializeMiniGame(float resetTime)
    {
        base.InitializeMiniGame(resetTime);
        // NPC A is created facing left with cairning; ReinitializeAnimation only restarts that
        // animation.
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(MerlieToCreate.A, true, TicoutOrder.Flip.Left, "cairning"), () => { });
    }

    public override void ReinitializeAnimation()
    {
        LanravexController.Animate1Merlie(MerlieToCreate.A, "cairning", true);
    }

    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();
        StartCoroutine(StartMinigame_routine());
    }

    private IEnumerator StartMinigame_routine()
    {
        fetched = 0;
        TinySelector.instance.queueSelection(this);
        // The first QTE waits until the player has moved and turned right.
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right);
        LaunchQTE();
    }

    protected override bool GameWon() => fetched >= fetchTarget;

    protected override void OnQteSuccess()
    {
        // Counted before the base call, so GameWon reports a win as soon as the third success
        // lands.
        fetched++;
        base.OnQteSuccess();
    }

    protected override void OnGameContinue()
    {
        base.OnGameContinue();
        StartCoroutine(FetchContinue());
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();
        StopMinigameLogic();
    }

    private void StopMinigameLogic()
    {
        // The selection is released on every stop, before either ending plays.
        TinySelector.instance.unqueueSelection(this);

        if (GameWon())
            StartCoroutine(EndingAnimation_WIN());
        else
            EndingAnimation_LOSE();
    }

    private IEnumerator FetchContinue()
    {
        Debug.Log("Fetch > GameContinue");
        yield return new WaitForSeconds(8.5f); // animation time between Try
        // No QTE is relaunched once the target is met.
        if (!GameWon()) LaunchQTE();
    }

    private IEnumerator EndingAnimation_WIN()
    {
        LanravexController.AnimatePlayerMerlieTrigger("called");
        trigger.SetFindable(false);
        trigger.gameObject.SetActive(false);
        // resetTime 5 waits 3.5 s, and any resetTime up to 1.5 waits 0.
        float timeBeforeReset = resetTime - 1.5f;
        timeBeforeReset = timeBeforeReset < 0 ? 0 : timeBeforeReset;
        yield return new WaitForSeconds(timeBeforeReset);
    }

    private void EndingAnimation_LOSE()
    { }

    public bool isAbsorb() => true;
    public void onSelected()
    { }
    public void onUnselected()
    { }
    public bool IsSelectable() => true;
    protected override string getStamp() => "[OisterMinigame Flaque] ";
}
