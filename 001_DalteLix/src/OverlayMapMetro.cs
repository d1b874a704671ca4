/*
 * Metro travel map. Before opening, and after the base pivot setup, the pivot matching the
 * traveling feature's recorded origin is preselected. Confirming a pivot just closes the overlay
 * when it matches the origin, or when it is the village while the village is already focused.
 * Otherwise it records the travel intention, then travels directly or opens the vestiaire overlay,
 * depending on the static use_vestiaire flag, before closing. The static call entry records an
 * origin and opens this overlay from anywhere.
 */
using System;
using System.Linq;
using DalteLix.UIComponent;
using UnityEngine;
using Cysharp.Threading.Tasks;

public class OverlayMapMetro : OverlayMapPivots {
    
    [SerializeField]
    private MapMetroLine[] paths;

    [Header("map metro.debug")] [SerializeField]
    private CatalogPreset catalog;

    /// <summary>
    /// In debug setup a catalog preset, if assigned, is applied and its name logged.
    /// </summary>
    protected override void screenSetupDebug() {
        base.screenSetupDebug();
        if (catalog != null) {
            Debug.LogWarning("debug.catalog:" + catalog.name, this);
            catalog.apply();
        }
    }

    protected override void validate() {
        base.validate();
        // Lines default to every MapMetroLine under this object when none are assigned.
        if (paths == null || paths.Length == 0) {
            paths = GetComponentsInChildren<MapMetroLine>();
        }
    }


    protected override void refreshPivots() {
        // All lines are hidden before the base refreshes each pivot.
        foreach (var path in paths) {
            path.hide();
        }

        base.refreshPivots();
    }


    protected override void reactBeforeOpening() {
        // The base call refreshes pivots and selects startPivot, so the origin selection below
        // overrides it.
        base.reactBeforeOpening();

        var targetArr = GlobalTeamExplo.Instance.featureTraveling.travelIntention.from;
        if (targetArr != null) {
            setupArrival(targetArr);
        }

        input_bar?.Init();
        input_bar?.AppearInstantly();
    }

    private void setupArrival(InfoConnectorArrival targetArr) {
        // hop over to the targetArr
        if (targetArr == null) {
            Debug.LogWarning("no travel origin ? using previous one = " + arrivalFrom);
        } else {
            arrivalFrom = targetArr;
        }

        log("setup.arrival:" + targetArr.stringify());
        setSelection(arrivalFrom);
    }

    private void setSelection(InfoConnectorArrival arr) {
        var pivots = GetComponentsInChildren<MapPivotMetro>();
        if (pivots.Length == 0) {
            Debug.LogWarning("no pivots fetched ?");
            return;
        }

        // The first pivot whose arrival matches wins. With no match the current selection is left
        // unchanged.
        foreach (var pivot in pivots) {
            if (arr.MatchConnector(pivot.vanguardiaSignature.arrival)) {
                forceSelection(pivot);
                return;
            }
        }

        Debug.LogWarning("could not find pivot : " + arr.stringify());
    }


    protected override bool onDestinationValidation(PivotsData pivot) {
        var arr = (pivot as MapPivotMetro).vanguardiaSignature.arrival;
        log("<b><color=green>destination selected</color> </b>" + arr.stringify());

        // Every path below returns true, so pressedValid never falls back to the base validation
        // for this map.
        if (arrivalFrom != null && arr.MatchConnector(arrivalFrom)) {
            Debug.LogWarning("selected same location as origin ? closing menu");
            close();
            return true;
        }

        // if already in village, just close
        if (arr.IsVillage && MiomesStreamer.isVillageFocused()) {
            Debug.LogWarning("selected village & in village already");
            close();
            return true;
        }

        // bonus flag
        GlobalTeamExplo.Instance.featureTraveling.signalTravelIntention(to:arr, from: arrivalFrom);

        if (!use_vestiaire) {
            // direct travel
            MiomesStreamer.travelToArrival(arr);
        } else {
            // open vestiaire
            TiniesOverlay.openOverlay(TiniesOverlays.vestiaire);
        }

        close();
        return true;
    }

    [ContextMenu("disable some pivots")]
    protected void cmDisableSome() {
        // Each unlocked pivot is disabled or enabled with roughly even odds, and all pivots
        // refresh afterwards.
        foreach (var p in getPivots<MapPivotMetro>()) {
            if (p.isUnlocked()) {
                var disable = UnityEngine.Random.value > 0.5f;
                SaveViewEncyclopedia.SetDisabled(p.vanguardiaSignature, disable);
            }

            p.refresh();
        }
    }

    private static bool use_vestiaire = false;
    private InfoConnectorArrival arrivalFrom = null;

    // call it from anywhere
    public static void callFromVillage() {
        // Without metro access a fixed travel command runs instead of the map opening.
        if (SaveViewEvents.IsMetroAvailable) {
            call(InfoConnectorArrival.ToVillage);
        } else {
            new TicoutTravelToSpecific() {
                miome = "forest_entrance",
                arrival = "arr_game_boot",
                useDynamicTeam = true,
            }.Execute();
        }
    }

    public static void call(InfoConnectorArrival from = null) {
        GlobalTeamExplo.Instance.featureTraveling.signalTravelOrigin(from);
        TiniesOverlay.openOverlay<OverlayMapMetro>(TiniesOverlays.mapMetro);
    }
}
