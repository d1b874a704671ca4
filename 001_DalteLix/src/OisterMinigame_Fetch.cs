/*
 * Fetch minigame in which the player throws a ball that an ant carries back. Launch moves the
 * player to the start spot and fires the first QTE. Each success plays a throw and an ant round
 * trip that adds one fetch only when the trip finishes. Between tries, OnGameContinue waits 8.5
 * seconds before the next QTE. A win after fetchTarget fetches plays a call animation and hides
 * the care trigger.
 */
using System.Collections;
using fwp.industries.facebook;
using UnityEngine;

public class OisterMinigame_Fetch : OisterMinigameVillageQte,
    ISelectableAbsorb, ISelectable, iTiniesFacebook, IFacebook
{
    [SerializeField] private OisterCareTrigger trigger;
    [SerializeField] private Animator antAnimator;
    [SerializeField] private Animator ballAnimator;
    [SerializeField] private Transform antStart;
    [SerializeField] private Transform antEnd;
    [SerializeField] private float moveDuration;

    [SerializeField, ReadOnly] private int fetchTarget = 3;
    [SerializeField, ReadOnly] private int fetched;

    public override void InitializeMiniGame(float resetTime)
    {
        base.InitializeMiniGame(resetTime);
    }

    public override void ReinitializeAnimation()
    {}

    protected override void OnGameLaunch()
    {
        base.OnGameLaunch();
        StartCoroutine(StartMinigame_routine());
    }

    private IEnumerator StartMinigame_routine()
    {
        fetched = 0;
        TinySelector.instance.queueSelection(this);
        // The first QTE fires only after the player has moved and turned to face right.
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right);
        LaunchQTE();
    }

    protected override bool GameWon() => fetched >= fetchTarget;

    protected override void OnQteSuccess()
    {
        base.OnQteSuccess();
        LanravexController.AnimatePlayerMerlieTrigger("throw");
        // fetched is not counted here but at the end of AntMoveRoutine, so GameWon stays false
        // until the ant is back.
        StartCoroutine(AntMoveRoutine());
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
        TinySelector.instance.unqueueSelection(this);

        if (GameWon())
            StartCoroutine(EndingAnimation_WIN());
        else
            EndingAnimation_LOSE();
    }

    private IEnumerator AntMoveRoutine()
    {
        ballAnimator.SetTrigger("Throw");
        yield return new WaitForSeconds(0.75f);
        // An x scale of -1 mirrors the ant for the outbound walk; it is set back to 1 for the
        // return.
        antAnimator.transform.localScale = new Vector3(-1f, 1f, 1f);
        antAnimator.Play("NPC_Ant_Walking");
        Vector3 startPos = antStart.position;
        Vector3 endPos = antEnd.position;

        float elapsed = 0f;

        // Vector3.Lerp clamps t, so an overshooting last frame still lands on endPos. With
        // moveDuration 0 the loop is skipped and the snap below places the ant.
        while (elapsed < moveDuration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / moveDuration;
            antAnimator.transform.position = Vector3.Lerp(startPos, endPos, t);
            yield return null;
        }

        antAnimator.transform.position = endPos;
        yield return new WaitForSeconds(0.25f);
        ballAnimator.SetTrigger("Disappear");
        antAnimator.transform.localScale = new Vector3(1f, 1f, 1f);
        elapsed = 0f;

        while (elapsed < moveDuration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / moveDuration;
            antAnimator.transform.position = Vector3.Lerp(endPos, startPos, t);
            yield return null;
        }

        antAnimator.Play("NPC_Ant_Idling");
        antAnimator.transform.position = startPos;
        // The round trip lasts 0.75 + 2 × moveDuration + 0.25 seconds, e.g. 7.25 s for
        // moveDuration 3. It has to finish within FetchContinue's 8.5 s for the count to be
        // current.
        fetched++;
    }

    private IEnumerator FetchContinue()
    {
        Debug.Log("Fetch > GameContinue");
        yield return new WaitForSeconds(8.5f); // animation time between Try
        // No extra QTE follows the winning fetch.
        if (!GameWon()) LaunchQTE();
    }

    private IEnumerator EndingAnimation_WIN()
    {
        LanravexController.AnimatePlayerMerlieTrigger("called");
        trigger.SetFindable(false);
        trigger.gameObject.SetActive(false);
        // Waits 1.5 s less than resetTime, floored at zero: resetTime 5 gives 3.5 s, and resetTime
        // 1 gives 0.
        float timeBeforeReset = resetTime - 1.5f;
        timeBeforeReset = timeBeforeReset < 0 ? 0 : timeBeforeReset;
        yield return new WaitForSeconds(timeBeforeReset);
    }

    private void EndingAnimation_LOSE()
    {}

    public bool isAbsorb() => true;
    public void onSelected()
    {}
    public void onUnselected()
    {}
    public bool IsSelectable() => true;
    protected override string getStamp() => "[OisterMinigame Fetch] ";
}
