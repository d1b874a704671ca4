using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using fwp.verbosity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// Loading screen with a counter of known tinies, animated dots and a random caption, shown while
/// any blocker holds it.
/// </summary>
public class TinyScreenLoading : TiniesScreen {
    public static TinyScreenLoading instance;

    [Header("refs")] public TextMeshProUGUI fieldLoading;
    public TextMeshProUGUI fieldDots;

    #region block
    // mgr like
    private Block blocker = new Block();

    /// <summary>
    /// During setup an opened screen counts as present even before it is visible.
    /// </summary>
    public static bool IsPresent {
        get {
            if (instance == null) { return false; }
            if (instance.isOpenDuringSetup() && instance.isOpened()) { return true; }

            return instance.isVisible();
        }
    }

    /// <summary>
    /// Spawns the loading screen at runtime if absent and waits until its instance registers.
    /// </summary>
    public static IEnumerator CheckPresence() {
        if (instance == null) {
            fwp.screens.ScreenLoading.runetimeInit();
            yield return new WaitUntil(() => instance != null);
        }
    }

    /// <summary>
    /// Set of lock owners; the screen stays up while at least one owner remains. The same owner
    /// added twice still counts once.
    /// </summary>
    public class Block {
        public bool IsLocked => blockers.Count > 0;

        /// <summary>
        /// Returns whether anything holds the lock after adding.
        /// </summary>
        public bool sub(object o) {
            if (!blockers.Contains(o)) { blockers.Add(o); }

            return IsLocked;
        }

        /// <summary>
        /// Returns true when the last owner has left; removing an unknown owner still reports the
        /// current state.
        /// </summary>
        public bool unsub(object o) {
            blockers.Remove(o);
            return !IsLocked;
        }

        public string stringify() {
            var sans = "x" + blockers.Count;
            foreach (var block in blockers) { sans += "\n" + block.GetType()?.ToString(); }

            return sans;
        }

        private List<object> blockers = new List<object>();
    }
    #endregion

    #region dots
    // dots animation thing
    private int idxDots;
    private float timerDots;
    private float timeDots = 0.2f;
    private readonly string[] dots = new string[] { ".", "..", "..." };
    #endregion

    #region lanravex
    public CanvasGroup lanravexPivot;
    public Image[] lanravex;
    #endregion

    #region random label
    /// <summary>
    /// When set, a caption key is drawn at random from the list below instead of ui_loading.
    /// </summary>
    private readonly bool use_random_labels = true;
    private const string random_label_prefix = "ui_loading_";

    private readonly string[] random_labels = new string[] {
        // #weeb shaaa
        random_label_prefix + "A", // daisuki baby...
        random_label_prefix
            + "B", // magic is real, magic allow us to do the impossible no matter our circumstance, enough for a life span
        random_label_prefix + "D", // ookii i loli >~<
        random_label_prefix + "E", // mokete
        random_label_prefix + "F", // why the weather is so bad
        random_label_prefix + "G", // life is bitch reeeeeee
        random_label_prefix + "H", // ahplol the sun i -- female voice with an echo
        // #/weeb 

        // #RP
        random_label_prefix + "I", // cogitating fairly
        random_label_prefix + "J", // so... hm, tell me bout your day
        random_label_prefix + "K", // looking for something ?
        random_label_prefix + "L", // look i'm busy planning my next year
        random_label_prefix + "M", // seamonkey is crying for food
        random_label_prefix + "N", // shake that raffle
        random_label_prefix + "O", // raw rubies quests done right
        random_label_prefix + "P", // #cf79999 card for main characteres !
        random_label_prefix + "Q", // you passed for the show ma boy
        // #/RP

        // #based on real facts - kinda
        random_label_prefix + "R", // bitch's yessir, bitches aren't
        random_label_prefix + "S", // cork em all
        random_label_prefix + "T", // spice prom bottle brainstorm
        random_label_prefix + "U", // piouuuuu piouuuu
        random_label_prefix + "V", // demons are for the kids
        random_label_prefix + "W", // the fourth wall is broken in the 5th
        #endregion
    };

    private Coroutine coFade;

    #region unity messages
    protected override void validate() {
        base.validate();
        // Rebuilt in the editor from the pivot's children, including inactive ones.
        if (lanravexPivot != null) { lanravex = lanravexPivot.GetComponentsInChildren<Image>(true); }
    }

    protected override void screenCreated() {
        base.screenCreated();
        instance = this;
        lanravexPivot.alpha = 0;
        updateLocalization();
    }

    private void updateLocalization() {
        // fetching the description by signatures
        var sans = "ui_loading";
        // Range with int bounds excludes the upper bound, so every index is valid.
        if (use_random_labels) { sans = random_labels[UnityEngine.Random.Range(0, random_labels.Length)]; }

        fieldLoading.SetText(TiniesLocalizationQuery.extractLocalization(sans));
    }

    protected override void reactBeforeOpening() {
        base.reactBeforeOpening();
        // An unfinished fade is stopped so it does not raise alpha after the reset to zero.
        if (coFade != null) { StopCoroutine(coFade); }
        lanravexPivot.alpha = 0;
    }

    protected override void reactBeforeClosing() {
        base.reactBeforeClosing();
        lanravexPivot.alpha = 0;
        if (coFade != null) { StopCoroutine(coFade); }
    }

    protected override void setupSave() {
        base.setupSave();
        if (coFade != null) { StopCoroutine(coFade); }

        setupLanravexLine(countLanravex());
    }

    protected override void setVisible(bool flag) {
        base.setVisible(flag);
        #region metrics setup

        // update label and lanravex only when the game isn't running at spawn
        // for save and quit scenario
        if (SaveMgr.HasSave && flag) {
            updateLocalization();
            setupLanravexLine(countLanravex());
        }
        #endregion

        #region log
        Verbosity.logEnum(VerbosityUniversal.tracing_a, "visible:" + flag);
        #endregion
        
        #region framerate boost when loading
        // Framerate boost is switched off while the screen is visible and back on when it hides.
        TiniesFramerate.toggle(!flag);
        #endregion
    }

    /// <summary>
    /// Falls back to 1 when there is no save or the singletons are missing, so at least one icon
    /// shows.
    /// </summary>
    private int countLanravex() {
        // game boot without save, need a count stupidproofing
        if (!SaveMgr.HasSave) { return 1; }
        if (Encyclopedia.Instance == null) { return 1; }
        if (GuardianData.Instance == null) { return 1; }

        return Encyclopedia.Instance.Count<SignatureTiny>();
    }

    private void setupLanravexLine(int count) {
        for (int i = 0; i < lanravex.Length; i++) {
            if (lanravex[i] == null) { continue; }
            // Shows the first count icons; a count above the array length shows them all.
            lanravex[i].gameObject.SetActive(i < count);
        }

        // app not running (playing), fade in lanravex line instant
        if (!Application.isPlaying) {
            lanravexPivot.alpha = 1;
            return;
        }

        //yes im abusinging that display object is a monobehavior also
        coFade = StartCoroutine(execFadeIn());
    }

    private IEnumerator execFadeIn() {
        while (lanravexPivot.alpha != 1) {
            // Alpha rises 1 per second, so a fade from 0 takes one second.
            lanravexPivot.alpha = Mathf.MoveTowards(lanravexPivot.alpha, 1, Time.deltaTime);
            yield return null;
        }

        coFade = null;
    }

    protected override void updateVisible() {
        base.updateVisible();
        timerDots -= Time.deltaTime;
        if (timerDots < 0) {
            timerDots = timeDots;
            // Cycles ".", "..", "..." every 0.2 s; the index is kept within the array before use.
            if (idxDots < dots.Length) { idxDots++; }

            if (idxDots >= dots.Length) { idxDots = 0; }

            fieldDots.text = dots[idxDots];
        }
    }
    #endregion

    #region debug
    public override string stringify() {
        var sans = base.stringify();
        if (blocker != null) { sans += "\nblockers x" + blocker.stringify(); }

        return sans;
    }
    #endregion

    [ContextMenu("log.stringify")]
    private void cmLog() {
        Debug.Log(stringify());
    }

    [ContextMenu("setup random count")]
    private void cmSetupRandom() {
        setupLanravexLine(UnityEngine.Random.Range(1, 20));
    }

    public static bool isScreenVisible() {
        if (instance == null) { return false; }
        return instance.isVisible();
    }

    /// <summary>
    /// Returns the given blocker so the caller can hand it back to lockRelease; with no instance,
    /// nothing is locked.
    /// </summary>
    public static object lockSet(object blocker) {
        if (instance == null) {
            Debug.LogError("show called too early ? loading not present");
            return blocker;
        }

        if (instance.blocker.sub(blocker)) { instance.setVisibility(true); }

        return blocker;
    }

    public static void lockRelease(object blocker) {
        if (instance == null) { return; }

        // Hides only when the last blocker leaves.
        if (instance.blocker.unsub(blocker)) { instance.setVisibility(false); }
    }
}
