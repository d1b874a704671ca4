/*
 * DataAchievement assets each decide isSatisfied for themselves. DataAchievements gathers its
 * category lists into one list and unlocks the satisfied ones through TiniesAchievements.
 * TiniesAchievements sets Instance only after Steam has initialized and SteamTiniesAchievements
 * exists. unlock records each achievement once per session and forwards it to Steam. Animatic
 * events map to the visit achievement whose main condition names that animatic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "Lanravex/Achievements/+achievement", order = 1)]
public abstract class DataAchievement : TiniesScriptable
{
    /// <summary>
    /// UID names the asset when validated and is the base for the localization keys.
    /// </summary>
    public Identity identity;

    [TextArea, SerializeField]
    string how_to_unlock;

    public abstract bool isSatisfied();

    protected override void reactValidate(bool force)
    {
        base.reactValidate(force);
        // The asset is renamed only when a UID is set.
        if (!string.IsNullOrEmpty(identity.UID))
            renameScriptable(identity.UID);
    }

    public override string ToString() => identity.UID;

    [ContextMenu("eval")]
    void cmEval()
    {
        Debug.Log("satisfied?" + isSatisfied());
        if (SteamTiniesAchievements.Instance != null)
            Debug.Log("steam.unlocked?" + SteamTiniesAchievements.Instance.isUnlock(this));
    }

    [Serializable]
    public struct Identity
    {
        public string UID;
        /// <summary>
        /// Keys are built by suffixing the UID, e.g. "ach" gives "ach_NAME" and "ach_DESC".
        /// </summary>
        public string NAME => UID + "_NAME";
        public string DESC => UID + "_DESC";
    }
}

[CreateAssetMenu(menuName = "Lanravex/Achievements/+achievements", order = 1)]
public class DataAchievements : TiniesScriptable
{
    /// <summary>
    /// Rebuilt from the five category lists, in declared order, only when reactValidate runs with
    /// force.
    /// </summary>
    [ReadOnly]
    public List<DataAchievement> achievements = new List<DataAchievement>();

    [SerializeField] List<DataAchievement> tutos = new List<DataAchievement>();
    [SerializeField] List<DataAchievement> achievers = new List<DataAchievement>();
    [SerializeField] List<DataAchievement> progressions = new List<DataAchievement>();
    [SerializeField] List<DataAchievement> animatics = new List<DataAchievement>();
    [SerializeField] List<DataAchievement> explos = new List<DataAchievement>();

    /// <summary>
    /// Inspector trigger: the next validate resets it and runs checkAll when playing with a ready
    /// TiniesAchievements.
    /// </summary>
    public bool check;
    [ContextMenu("check all")]
    public void checkAll()
    {
        // Relies on TiniesAchievements.Instance being set, because every satisfied entry is
        // unlocked through it.
        TiniesAchievements.log("db.precheck x" + achievements.Count);
        foreach (var ach in achievements)
        {
            var ok = ach.isSatisfied();
            TiniesAchievements.log("db.precheck: " + ach + " ? " + (ok ? "<color=green>" : "<color=red>") + "UNLOCKED</color>");
            if (ok)
                TiniesAchievements.Instance.unlock(ach);
        }
    }

    public TachievementVisit GetAnimatic(DataAnimatic animatic)
    {
        // Only the animatics list is searched; the first matching visit achievement is returned,
        // and entries of other types are skipped.
        foreach (var ach in animatics)
            if (ach is TachievementVisit anim && anim.match(animatic))
                return anim;
        return null;
    }

    protected override void reactValidate(bool force)
    {
        base.reactValidate(force);
        if (force)
        {
            achievements.Clear();
            achievements.AddRange(tutos);
            achievements.AddRange(achievers);
            achievements.AddRange(progressions);
            achievements.AddRange(animatics);
            achievements.AddRange(explos);
        }

        if (check)
        {
            check = false;
            if (Application.isPlaying && TiniesAchievements.Instance != null)
                checkAll();
        }
    }
}

[CreateAssetMenu(menuName = "Lanravex/Achievements/+tachiev.tracking", order = 1)]
public class TachievementTracking : DataAchievement
{
    public GameplayFeatureVillage feature;

    /// <summary>
    /// Fails without a save or with the empty feature, and requires the village feature to be
    /// unlocked. villageMood also needs all ornaments unlocked.
    /// </summary>
    public override bool isSatisfied()
    {
        if (!SaveMgr.HasSave)
            return false;

        if (feature == GameplayFeatureVillage.empty)
            return false;

        //reguarding village features
        if (feature != GameplayFeatureVillage.empty)
            if (!GlobalVillageFeatures.Instance.featsVillage.isUnlock(feature))
            {
                TiniesAchievements.log("LOCKED : " + feature.GetType());
                return false;
            }

        //village features
        if (feature == GameplayFeatureVillage.villageMood)
            if (!GlobalVillageFeatures.Instance.ornements.isUnlockAll())
                return false;

        return true;
    }
}

[CreateAssetMenu(menuName = "Lanravex/Achievements/+tachiev.book", order = 1)]
public class TachievementBook : DataAchievement
{
    [Tooltip("encyclo contains all book signature?")]
    public BookEncyclopedia book;

    public override bool isSatisfied()
    {
        if (book == null)
            return false;

        // A book with no pages never counts as satisfied.
        if (!book.HasPages)
            return false;

        // Counts pages found so far, so the log reads as progress, e.g. "2/5" on the third page.
        int i = 0;
        foreach (var page in book.Pages)
        {
            if (!Encyclopedia.Instance.Contains(page))
            {
                TiniesAchievements.log("book.unknown(yet) : " + page + " " + i + "/" + book.Pages.Length);
                return false;
            }
            i++;
        }

        return true;
    }
}

[CreateAssetMenu(menuName = "Lanravex/Achievements/+tachiev.check", order = 1)]
public class TachievementCheck : DataAchievement
{
    [SerializeReference, SubclassSelector]
    public DalteLix.Tico.Ticond[] ticonds;

    public override bool isSatisfied()
    {
        // A null or empty array is unsatisfied, while null entries in it are skipped rather than
        // failing.
        if (ticonds == null)
            return false;
        if (ticonds.Length == 0)
            return false;

        foreach (var ticond in ticonds)
            if (ticond != null && !ticond.IsSatisfied())
                return false;

        return true;
    }
}

[CreateAssetMenu(menuName = "Lanravex/Achievements/+tachiev.visit", order = 1)]
public class TachievementVisit : DataAchievement
{
    public DataConditionnalEvent condev;

    /// <summary>
    /// Expects condev set and its main condition to be a TicondAnimaticSeen, whose animatic is
    /// compared by reference.
    /// </summary>
    public bool match(DataAnimatic anim) => (condev.MainCondition as TicondAnimaticSeen).animatic == anim;

    public override bool isSatisfied()
    {
        // A missing condev counts as unsatisfied.
        return condev != null && condev.IsSatisfied;
    }
}

public class TiniesAchievements : MonoBehaviour
{
    [SerializeField] DataAchievements database;

    /// <summary>
    /// Session-only record that stops the same achievement being sent to Steam twice.
    /// </summary>
    [SerializeField, Tooltip("all unlocked achievements this session")] List<DataAchievement> allUnlocked;

    public static TiniesAchievements Instance { get; private set; }

    /// <summary>
    /// Until Start finishes, Instance is null, so DataAchievements skips its inspector checks. It
    /// waits one frame, then for Steam, then for SteamTiniesAchievements.
    /// </summary>
    IEnumerator Start()
    {
        log("initializing");

        Instance = null;
        yield return null;

        //wait steam
        yield return new WaitUntil(() => SteamManager.Initialized);

        //wait steam dumphy
        yield return new WaitUntil(() => SteamTiniesAchievements.Instance != null);

        log("ready");
        Instance = this;
    }

    /// <summary>
    /// Runs the same database check as checkAll; only the log differs.
    /// </summary>
    public void precheck()
    {
        log("precheck");
        database.checkAll();
    }

    public void checkAll()
    {
        log("check.all");
        database.checkAll();
    }

    public void on_animatic(DataAnimatic animatic)
    {
        // Animatics with no matching visit achievement are ignored.
        var animAchiev = database.GetAnimatic(animatic);
        if (animAchiev != null)
            unlock(animAchiev);
    }

    public void unlock(DataAchievement dat)
    {
        if (dat == null)
            return;

        // Repeat calls are logged and ignored, so Steam receives only the first unlock.
        if (allUnlocked.Contains(dat))
        {
            log("unlock.already: " + dat);
            return;
        }
        log("unlock: " + dat);
        allUnlocked.Add(dat);

        // Recorded locally even when the Steam bridge is absent.
        SteamTiniesAchievements.Instance?.unlock(dat);
    }

    public void resetAll()
    {
        // Only in debug builds; it resets Steam and leaves allUnlocked untouched.
        if (!TiniesStatics.IsDebug)
            return;

        log("reset");
        SteamTiniesAchievements.Instance?.resetAll();
    }

    public static void log(string msg)
    {
        Debug.Log("[tinies.achievements] " + msg);
    }
}
