/*
 * Runs a kebab-serving sequential QTE minigame with three client Merlies, A, B and C, created at
 * initialization. Launch claims selection input, hides the kebab building's activity and walks the
 * player to the start spot and then to prepPos before starting the QTE. After sub-prompt 0 the
 * player moves to assemblagePos, after 1 to decoupePos, and after 2 back to prepPos, each with its
 * own animation flag. Each completed sub-prompt 2 serves the current client, whose coroutine eats,
 * leaves, brings the next client forward and raises servedLanravex. On stop, the building becomes
 * findable again; a win despawns the clients, while a loss lowers the next run's repeat count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class OisterMinigame_Kebab : OisterMinigameVillageQte, ISelectableAbsorb
{
    #region Cairn Common
    [Header("Cairn Common")]
    [SerializeField] private SignatureBuilding kebabBuildSignature;
    [SerializeField] private SignatureBuildable kebabBuildSignature2;
    private OisterActivityBuilding kebabBuildActivity;

    [SerializeField] private Transform[] clientMerlie_StartPos;
    [SerializeField] private Transform clientMerlieFinalPos;

    [SerializeField] private Transform prepPos;
    [SerializeField] private Transform decoupePos;
    [SerializeField] private Transform assemblagePos;

    [SerializeField] private float delayBeforeNextQTE = 2.5f;
    /// <summary>
    /// Set in SubToQteController from the base qteController; the animation routine and
    /// AdjustQTERepeat both read it.
    /// </summary>
    private SequentialQTE sequentialQTE;
    #endregion

    #region Minigame Win Conditions
    /// <summary>
    /// Index of the client being served, from 0 to 2. It only rises below 2, so it also counts the
    /// clients who have moved on.
    /// </summary>
    [ReadOnly][SerializeField] private int servedLanravex;

    /// <summary>
    /// GameWon compares successfulClients, raised in OnGameContinue, against this target of one.
    /// </summary>
    private int targetClients = 1;

    private int successfulClients;
    #endregion
    #region Init Minigame
    public override void InitializeMiniGame(float resetTime)
    {
        base.InitializeMiniGame(resetTime);

        // The client routine casts servedLanravex to MerlieToCreate to pick among these three
        // clients.
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(
            MerlieToCreate.A, true, TicoutOrder.Flip.Left, ""
            ), () => { });
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(
            MerlieToCreate.B, true, TicoutOrder.Flip.Left, ""
            ), () => { });
        LanravexController.Create1Merlie(new MerlieCreatorTemplate(
            MerlieToCreate.C, true, TicoutOrder.Flip.Left, ""
            ), () => { });

        // Appel du signatureBuilding pour désactiver le boutton interact
        List<OisterBuilding> allBuildings = TinyFacebook.getList<OisterBuilding>();
        // If no object has this name, initialization stops here and kebabBuildActivity is left
        // unset.
        GameObject kebabBuilding = GameObject.Find("building_kebarott");
        if (kebabBuilding == null) return;

        kebabBuildActivity = kebabBuilding.GetComponentInChildren<OisterActivityBuilding>();
        // A building whose signature equals kebabBuildSignature2 replaces the child activity found
        // above; if several match, the last one wins.
        foreach(OisterBuilding building in allBuildings)
        {
            if (building.signature == kebabBuildSignature2) kebabBuildActivity = building.activity;
        }
    }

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
        successfulClients = 0;
        
        // Queued here, and unqueued in both ending paths.
        TinySelector.instance.queueSelection(this,true);

        // Lock Kebab Building Activity
        kebabBuildActivity.SetFindable(false);

        // Only the move-and-rotate is awaited; the move to prepPos that follows is not.
        yield return LanravexController.MovePlayerMerlieThenRotate(playerStartActPos, TicoutOrder.Flip.Right, 1.5f);

        LanravexController.MovePlayerMerlie(prepPos);
        LanravexController.AnimatePlayerMerlieBool("doing", true);

        LaunchQTE();
    }
    #endregion

    #region Minigame logic
    protected override void SubToQteController()
    {
        base.SubToQteController();
        // The sub-prompt subscriptions below need the base controller to be a SequentialQTE.
        sequentialQTE = qteController as SequentialQTE;
        sequentialQTE.subSuccess += OnSubQteSuccess;
        sequentialQTE.subFailure += OnSubQteFailure;
        
    }
    protected override void UnsubToQteController()
    {
        base.UnsubToQteController();

        sequentialQTE.subSuccess -= OnSubQteSuccess;
        sequentialQTE.subFailure -= OnSubQteFailure;
    }

    protected override void OnQteSuccess()
    {
        base.OnQteSuccess();

        // A full QTE success clears all of the player's animation flags.
        HandlePlayerAnim(-1);
    }
    protected override void OnQteFail()
    {
        base.OnQteFail();
    }
    protected void OnSubQteSuccess(int index)
    {
        // Index 2 is the last sub-prompt, where a client is served. After the third client
        // (servedLanravex 2), the player resets to idle instead of looping back to prep.
        if (index == 2)
        {
            // servedLanravex is incremented only at the end of the client coroutine, three seconds
            // later, so a faster next serve still sees the old index.
            HandleMerlieClientAnim(servedLanravex);
            if (servedLanravex >= 2)
            {
                HandlePlayerAnim(-1);
                return;
            }
        }
        // Indices 0 and 1, and index 2 for the first two clients, send the player on to the next
        // station.
        HandlePlayerAnim(index);
    }
    protected void OnSubQteFailure(int index)
    {
    }

    #endregion

    #region Win/Lose logic
    /// <summary>
    /// With targetClients at one, the first OnGameContinue makes this true.
    /// </summary>
    protected override bool GameWon()
        => successfulClients >= targetClients;

    protected override void OnGameContinue()
    {
        base.OnGameContinue();
        successfulClients++;
    }

    protected override void OnGameWin()
    {
        base.OnGameWin();
    }

    protected override void OnGameStop()
    {
        base.OnGameStop();

        StopMinigameLogic();
    }
    #endregion

    #region Minigame End Logic
    private void StopMinigameLogic()
    {
        HandlePlayerAnim(-1);
        kebabBuildActivity.SetFindable(true);
        // The win is judged from successfulClients at the moment the game stops.
        if (GameWon())
        {
            StartCoroutine(EndingAnimation_WIN());
            return;
        }
        EndingAnimation_LOSE();
    }

    private IEnumerator EndingAnimation_WIN()
    {
        LanravexController.Despawn1Merlie(MerlieToCreate.A);
        LanravexController.Despawn1Merlie(MerlieToCreate.B);
        // Client C stays for 8.5 seconds before it despawns, and selection is released only after
        // that delay.
        yield return new WaitForSeconds(8.5f);
        LanravexController.Despawn1Merlie(MerlieToCreate.C);
        TinySelector.instance.unqueueSelection(this);
    }
    private void EndingAnimation_LOSE()
    {
        TinySelector.instance.unqueueSelection(this);
        AdjustQTERepeat();
    }

    // Diminuer le nb de subQTE à répéter en fonction du nb lanravex déjà servis en fail
    private void AdjustQTERepeat()
    {
        // Example: with A and B already served (servedLanravex 2), Repeat becomes 1; with no
        // client served, it becomes 3.
        sequentialQTE.Repeat = 3 - servedLanravex;
    }
    #endregion

    #region Player Animation
    private Coroutine HandlePlayerAnim(int playerIndex)
        => StartCoroutine(HandlePlayerAnim_routine(playerIndex));
    /// <summary>
    /// Each station case sets DelayBeforeSubQTE to the same delay it waits itself, so the next
    /// animation flag turns on after that same interval.
    /// </summary>
    private IEnumerator HandlePlayerAnim_routine(int subQTEIndex)
    {
        switch (subQTEIndex)
        {
            case 0:
                LanravexController.MovePlayerMerlie(assemblagePos);
                LanravexController.AnimatePlayerMerlieBool("doing", false);
                LaunchMicroRewardSFX();
                sequentialQTE.DelayBeforeSubQTE = delayBeforeNextQTE;
                yield return new WaitForSeconds(delayBeforeNextQTE);
                LanravexController.AnimatePlayerMerlieBool("shaking", true);
                break;
            case 1:
                LanravexController.MovePlayerMerlie(decoupePos);
                LanravexController.AnimatePlayerMerlieBool("shaking", false);
                LaunchMicroRewardSFX();
                
                sequentialQTE.DelayBeforeSubQTE = delayBeforeNextQTE;
                yield return new WaitForSeconds(delayBeforeNextQTE);

                LanravexController.AnimatePlayerMerlieBool("kebabing", true);
                break;
            case 2:
                LanravexController.MovePlayerMerlie(prepPos);
                LanravexController.AnimatePlayerMerlieBool("kebabing", false);
                LaunchMediumRewardSFX();

                sequentialQTE.DelayBeforeSubQTE = delayBeforeNextQTE;
                yield return new WaitForSeconds(delayBeforeNextQTE);

                LanravexController.AnimatePlayerMerlieBool("doing", true);
                break;
            // -1 clears all three animation flags; an index outside 0 to 2 and -1 does nothing.
            case -1: // default
                LanravexController.AnimatePlayerMerlieBool("doing", false);
                LanravexController.AnimatePlayerMerlieBool("kebabing", false);
                LanravexController.AnimatePlayerMerlieBool("shaking", false);
                break;
        }
    }
    #endregion
    #region Merlie Client Animation
    private Coroutine HandleMerlieClientAnim(int merlieIndex)
        => StartCoroutine(HandleMerlieClientAnim_routine(merlieIndex));
    private IEnumerator HandleMerlieClientAnim_routine(int merlieIndex)
    {
        // The client index is cast straight to MerlieToCreate to choose which client eats.
        MerlieToCreate merlieToAnimate = (MerlieToCreate)merlieIndex;
        LanravexController.Animate1Merlie(merlieToAnimate, "eating", true);
        yield return new WaitForSeconds(1f);

        LanravexController.Animate1Merlie(merlieToAnimate, "eating", false);

        yield return new WaitForSeconds(2f);
        LanravexController.Move1Merlie(merlieToAnimate, clientMerlieFinalPos);

        // Index 2 is the last client: it leaves but brings no one forward and does not raise
        // servedLanravex. For index 0, B moves to clientMerlie_StartPos[0] and servedLanravex
        // becomes 1.
        if(merlieIndex < 2)
        {
            MerlieToCreate nextMerlie = (MerlieToCreate)(merlieIndex + 1);
            LanravexController.Move1Merlie(nextMerlie, clientMerlie_StartPos[merlieIndex]);
            
            servedLanravex++;
        }
    }
    #endregion

    //bool est absorb
    public bool isAbsorb()
    {
        // Always absorbs, and IsSelectable always returns true, for as long as this object is
        // queued in TinySelector.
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

    protected override string getStamp() => "[OisterMinigame Kebab] ";
}
