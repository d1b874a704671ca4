/*
 * Handles village arrivals that were posted as postcards to the "PO&cine" post office. On village
 * care it takes the first pending arrival and runs a coroutine that picks a branch by the uid's
 * prefix: retour, gym, lantern, or otherwise a plain narrative tunnel. A branch can unlock
 * features, add encyclopedia entries, spawn the current tiny at a building pivot and play a
 * dialog. It then ends a narrative tunnel on CareActivitiesShowManager and may wait for the
 * returned event. Afterwards it posts uid + "_done", which makes filterHistory skip that arrival,
 * and deactivates its game object. The static signal methods are how arrivals get posted.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using fwp.halpers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

public class ArrivalSolver : TiniesVillageObject
{
    /// <summary>
    /// Prefixes that the signal methods put in front of a uid and that execEvent matches with
    /// Contains. Each already starts with "arr_", so signalVillageArrival adds nothing more to
    /// them.
    /// </summary>
    public const string arr_prefix_gym = "arr_gym_";
    public const string arr_prefix_lantern = "arr_lantern_";
    public const string arr_prefix_retour = "arr_retour_";
    [Header("lanterns arrivals")]
    public DataAnimatic lantern_animatic_first;
    public DataAnimatic lantern_animatic_cuicuit;
    /// <summary>
    /// Dialog uid played after the tiny spawns at the lantern building on the first lantern
    /// arrival.
    /// </summary>
    const string lantern_dialog_explo = "sage_stump_letsgo";
    public SignatureBuilding building_lantern;
    public CinemachineVirtualCamera panelVCam;
    /// <summary>
    /// Seconds panelVCam stays active while the travel panel is shown.
    /// </summary>
    public float panelPanningTime = 3;

    [Header("endgame")]
    public EngGame endgame;
    /// <summary>
    /// Items added to the encyclopedia, plus the building that gets built, when a retour arrival
    /// ending in "end" is solved.
    /// </summary>
    [System.Serializable]
    public struct EngGame
    {
        public SignatureTiny tiny;
        public SignatureArtefact artefact;
        public SignatureBuilding building;
    }

    protected override bool isVerbose() => base.isVerbose() || Terbosity.IsToggled(TerbositySection.village);

    /// <summary>
    /// Only the first pending arrival is handled per call. With none pending, eventUid stays empty,
    /// matches no prefix and falls through to onNormal.
    /// </summary>
    protected override void onVillageCare()
    {
        base.onVillageCare();
        var evs = filterHistory();
        var eventUid = string.Empty;
        if (evs.Length != 0)
            eventUid = evs[0].getEventRawUID();

        StartCoroutine(execEvent(eventUid));
    }

    IEnumerator execEvent(string euid)
    {
        // Branches are tested in the order retour, gym, lantern. A uid that contains none of the
        // prefixes gets the NONE tunnel.
        if (euid.Contains(arr_prefix_retour))
            yield return execEventRetour(euid);
        else if (euid.Contains(arr_prefix_gym))
            yield return triggerGym(euid);
        else if (euid.Contains(arr_prefix_lantern))
            yield return execLantern(euid);
        else
        {
            // onNormal returns null when there is no show manager, and then completion runs at
            // once.
            var cevent = onNormal();
            if (cevent != null)
                yield return new WaitUntil(() => cevent.IsDone);
        }

        // Runs only after the chosen branch has finished, including any wait on its event.
        onSolvingCompletion(euid);
    }

    void onSolvingCompletion(string euid)
    {
        // An empty uid means nothing was pending, so no done marker is posted; the object is still
        // deactivated.
        if (!string.IsNullOrEmpty(euid))
            close(euid);
        gameObject.SetActive(false);
    }

    IEnumerator execLantern(string euid)
    {
        CareActivityVillageEvent cevent = null;
        // The first lantern ends its own tunnel inside triggerFirstLantern. Only the cuicuit case
        // keeps its event and waits on it. Any other lantern uid ends NO_PRISON and discards the
        // returned event.
        if (euid.EndsWith(lantern_animatic_first.AnimaticUid))
        {
            //only stump exit
            yield return triggerFirstLantern(euid);
        }
        //only animatic should be solved regarding an end of a tunnel
        else if (euid.EndsWith(lantern_animatic_cuicuit.AnimaticUid))
            cevent = onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.LANTERN_CUIT);
        else
            onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.NO_PRISON);

        if (cevent != null)
            yield return new WaitUntil(() => cevent.IsDone);
    }

    IEnumerator execEventRetour(string euid)
    {
        CareActivityVillageEvent cevent = null;
        // Suffixes are tested in order: "end", then "_eggs", then "stump_damage". For example
        // "arr_retour_end" grants the endgame items and hatches the eggs.
        if (euid.EndsWith("end"))
        {
            //add stuffs && build
            Encyclopedia.Instance.AddItem(endgame.tiny);
            Encyclopedia.Instance.AddItem(endgame.artefact);
            Encyclopedia.Instance.AddItem(endgame.building);
            TiniesConstructionManager.instance.BuildBySignature(endgame.building, false);
            cevent = onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.EGGS_HATCH);
        }
        else if (euid.EndsWith("_eggs"))
        {
            cevent = onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.EGGS_APPEAR);
        }
        else if (euid.EndsWith("stump_damage"))
        {
            cevent = onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.RETOUR_LANDSLIDE);
        }
        else
        {
            cevent = onNormal();
        }

        if (cevent != null)
            yield return new WaitUntil(() => cevent.IsDone);
    }

    IEnumerator triggerFirstLantern(string euid)
    {
        // Both explo features are unlocked before the building lookup, so they are granted even
        // when the lantern building is missing.
        GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.recruit);
        GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.leaderSwap);
        var groupLantern = FactoryBuilding.@get().browse(building_lantern.IdentitySub);
        if (groupLantern == null)
        {
            Debug.LogError("no lantern building present ??");
        }
        else
        {
            // Order: spawn the tiny and play the dialog, then open the travel panel, then show the
            // panel camera for panelPanningTime seconds.
            yield return spawnAndDialog(groupLantern.getCrawlerPivot(), lantern_dialog_explo);

            OisterTravelToExplo.activateVillageTravelPanel();

            panelVCam.gameObject.SetActive(true);
            yield return new WaitForSeconds(panelPanningTime);
            panelVCam.gameObject.SetActive(false);
        }

        // Runs whether or not the building was found; the returned event is not waited on.
        onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.NO_PRISON);
    }

    IEnumerator triggerGym(string euid)
    {
        // The power sign is the last underscore-separated segment, e.g. "arr_gym_X" gives "X". It
        // is converted to a power and then to that power's building signature.
        var split = euid.Split("_");
        var sign = split[split.Length - 1];
        var powz = sign.CastToPower();
        var signBuilding = SignatureBuilding.getSignPower(powz);
        var group = FactoryBuilding.@get().browse(signBuilding.IdentitySub);
        // With no built building of that power, only errors are logged; the tunnel is still closed
        // below.
        if (group == null)
        {
            Debug.LogError($"arrival.trigger\tno bat {signBuilding} builded, power is ? ({sign}=>{powz})");
            Debug.LogError(" > facebook buildings x" + TinyFacebook.getGroup<OisterBuilding>().Count);
            Debug.LogError(" > check liflet of consersion pwr->building, stored in guardian");
        }
        else
        {
            var dial = signBuilding.dialog_activity.stump_activity_exit;

            //stump move to group
            var wp = group.getCrawlerPivot();

            yield return spawnAndDialog(wp, dial);
        }
        //close
        onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.NO_PRISON);
    }

    /// <summary>
    /// The dialog step is skipped for a null or empty uid, leaving only the spawn.
    /// </summary>
    IEnumerator spawnAndDialog(Transform where, string dialog)
    {
        yield return execSpawn(where);

        if (!string.IsNullOrEmpty(dialog))
            yield return TiniesDialogMgr.Instance.callDialogByUidAsync(dialog);
    }

    /// <summary>
    /// Waits one frame before reading the current tiny; the null-pivot check comes after that
    /// frame.
    /// </summary>
    IEnumerator execSpawn(Transform where)
    {
        // warplag
        yield return null;
        //spawn tiny currenct
        var currentTiny = TinySelector.instance.getCurrentTiny();
        if (where == null)
        {
            Debug.LogError("no pivot to spawn to ??", where);
            yield break;
        }

        // Spawns one unit above the pivot's position.
        currentTiny.spawnAt((Vector2)where.position + Vector2.up);
    }

    void close(string euid)
    {
        //entire key is entire uid
        euid += "_done";
        // Posting uid + "_done" makes filterHistory's hasPostcard test exclude the original
        // arrival from then on.
        PostOffice.fetchPost("PO&cine").sendPostcard(euid);
    }

    CareActivityVillageEvent onNormal()
    {
        return onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel.NONE);
    }

    /// <summary>
    /// Returns null when CareActivitiesShowManager has no instance, and callers then skip their
    /// wait.
    /// </summary>
    CareActivityVillageEvent onTunnel(CareActivitiesShowManager.VillageNarrativeTunnel value)
    {
        if (CareActivitiesShowManager.Instance == null)
            return null;
        return CareActivitiesShowManager.Instance.onVillageNarrativeTunnelEnded(value);
    }

    /// <summary>
    /// Keeps arrival events, in history order, whose uid is not itself a "_done" marker and that
    /// have no matching "_done" postcard.
    /// </summary>
    public static PostalEvent[] filterHistory()
    {
        //get history
        var office = PostOffice.fetchPost("PO&cine");
        List<PostalEvent> evs = new List<PostalEvent>();
        foreach (var ev in office.getHistory())
        {
            var uid = ev.getEventRawUID();
            if (ev.IsArrivalEvent && !uid.EndsWith("_done") && !office.hasPostcard(uid + "_done"))
            {
                evs.Add(ev);
            }
        }

        return evs.ToArray();
    }

    public static void signalAnimaticRetour(string uid)
    {
        signalVillageArrival(arr_prefix_retour + uid);
    }

    public static void signalLantern(string uid)
    {
        signalVillageArrival(arr_prefix_lantern + uid);
    }

    /// <summary>
    /// "arr_" is added only when missing; signalLantern("x") sends "arr_lantern_x" unchanged.
    /// </summary>
    static void signalVillageArrival(string uid)
    {
        var post = PostOffice.fetchPost("PO&cine");
        if (!uid.StartsWith("arr_"))
            uid = "arr_" + uid;

        post.sendPostcard(uid);
    }
}
