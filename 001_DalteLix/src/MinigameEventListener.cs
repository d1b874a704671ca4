/*
 * Connects the three lifecycle events of the OisterMinigame on the same GameObject to Ticout
 * action lists set in the inspector. At start it caches the minigame and adds one handler per
 * event, and on destroy it removes them. Each handler calls Execute on its list's entries in array
 * order.
 */
using DalteLix.Tico;
using UnityEngine;

[RequireComponent(typeof(OisterMinigame))]
public class MinigameEventListener : TiniesAtom
{
    [SerializeField][SerializeReference][SubclassSelector]
    private Ticout[] onGameLaunch;
    [SerializeField][SerializeReference][SubclassSelector]
    private Ticout[] onGameStop;
    [SerializeField][SerializeReference][SubclassSelector]
    private Ticout[] onGameWon;

    private OisterMinigame minigame;

    protected override void uStart()
    {
        base.uStart();
        // RequireComponent keeps an OisterMinigame on this object, so the lookup normally
        // succeeds; Subscribe still returns early on null.
        minigame = GetComponent<OisterMinigame>();
        Subscribe();
    }

    private void OnDestroy()
    {
        // Removes the same handlers so that a minigame outliving this listener stops calling into
        // it.
        Unsubscribe();
    }

    private void Subscribe()
    {
        if (minigame == null) { return; }
        minigame.onGameLaunch += OnGameLaunch;
        minigame.onGameStop += OnGameStop;
        minigame.onGameWon += OnGameWon;
    }

    private void Unsubscribe()
    {
        if (minigame == null) { return; }
        minigame.onGameLaunch -= OnGameLaunch;
        minigame.onGameStop -= OnGameStop;
        minigame.onGameWon -= OnGameWon;
    }

    private void OnGameLaunch()
    {
        foreach(Ticout ticout in onGameLaunch)
        {
            ticout.Execute();
        }
    }

    private void OnGameStop()
    {
        foreach (Ticout ticout in onGameStop)
        {
            ticout.Execute();
        }
    }

    private void OnGameWon()
    {
        foreach (Ticout ticout in onGameWon)
        {
            // Null entries are skipped here, and evalSanityCheck reports them for this list.
            ticout?.Execute();
        }
    }

    protected override void evalSanityCheck()
    {
        base.evalSanityCheck();
        foreach (Ticout ticout in onGameWon)
        {
            if (ticout == null) { sanityAppend("ongamewon:null ticout"); }
        }
    }
}
