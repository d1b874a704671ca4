/*
 * Game boot step. Once engine loading completes, it subscribes to Buzz, shows the boot overlay,
 * then boots saves, input and user settings, in that order. Scenes from work folders stop there;
 * otherwise processBoot runs, and bootToken stays true during it, so isStillLoading reports
 * loading. OnDestroy clears the buzz state and unsubscribes.
 */
using fwp.buzz;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TiniesBooter : EngineBoot, iBeeDyn, iBee
{
    [SerializeField][ReadOnly] bool bootToken = false;

    #region debugors
    string beeState = string.Empty;

    /// <summary>
    /// Reports the booter's label, a tab, then the last state given to setBuzz.
    /// </summary>
    public string stringifyBeeState() => "tinies.booter" + "\t" + beeState;
    public void setBuzz(string msg) => beeState = msg;
    public void clearBuzz() => setBuzz(string.Empty);
    #endregion

    protected override IEnumerator execLoadingSpecifics()
    {
        yield return TinyScreenLoading.CheckPresence();
    }

    protected override bool isStillLoading()
    {
        return bootToken;
    }

    protected override void onLoadingCompleted()
    {
        Buzz.instance.sub(this);

        DebugBootOverlay.DisplayOnStartup<TiniesVerboseBoot>();
        checkEditorPrefs();
        SaveMgr.runtimeBoot();
        TiniesInput.boot();
        TiniesUserConfs.apply();

        // Work contexts skip processBoot, so bootToken is never raised for them.
        if(isWorkContext())
        {
            Debug.LogWarning("=== WORK CONTEXT ===");
            return;
        }

        StartCoroutine(processBoot());
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        clearBuzz();
        Buzz.instance.unsub(this);
    }

    void checkEditorPrefs()
    {
    }

    IEnumerator processBoot()
    {
        bootToken = true;

        yield return TinyScreenLoading.CheckPresence();

        // game context
        if (isGameContext())
        {
            setBuzz("boot.game");

            Terbosity.flow("game.boot", "GAME CONTEXT");
        }
        // startup context
        else
        {
            Debug.LogError("startup context failed ; not game & not niome ?");
        }

        // The second flow log waits for end of frame, so it reports the frame on which the boot
        // resolved.
        yield return new WaitForEndOfFrame();
        Terbosity.flow("game.boot", "GAME CONTEXT : SOLVED @ " + Time.frameCount.ToString());

        setBuzz("done");
        bootToken = false;
    }

    void injectMerger(string uid)
    {
    }

    #region statics
    public static bool isGameContext() => GameSetup.Existed;
    bool isWorkContext()
    {
        // Only the first loaded scene's path is tested, and the substring checks are
        // case-sensitive.
        string path = SceneManager.GetSceneAt(0).path;
        if (path.Contains("/Resources"))
            return true;

        if (path.Contains("/Menus"))
            return true;

        if (path.Contains("/Screens"))
            return true;

        if (path.Contains("/Overlays"))
            return true;

        if (path.Contains("/debug"))
            return true;

        return false;
    }
    #endregion

}
