/*
 * Map overlay that spawns a tiny when a pivot is confirmed, at the incarnation spawner matching
 * that pivot's arrival, and hands control of it to the player before closing.
 */
using System.Collections;
using System.Linq;
using DalteLix.UIComponent;
using UnityEngine;

public class OverlayMapIncarnation : OverlayMapPivots {
    private LDTSpawnerIncarnation[] destinations;

    protected override void screenSetup() {
        base.screenSetup();
        destinations = LDTSpawner.getSpawnersIncarnations().ToArray();
        if (destinations.Length == 0) {
            Debug.LogWarning("no destination for incarnations ??", this);
            Debug.LogWarning("won't be able to spawn anywhere");
        }
    }

    /// <summary>
    /// Linear search in which the first spawner matching the arrival wins, and null means none
    /// matches.
    /// </summary>
    private LDTSpawnerIncarnation getDestination(InfoConnectorArrival conn) {
        foreach (var d in destinations) {
            if (d.matchSpawnUid(conn.arrival)) {
                return d;
            }
        }

        return null;
    }

    protected override bool onDestinationValidation(PivotsData pivot) {
        // Assumes the pivot is a MapPivotMetro.
        LDTSpawnerIncarnation inca = getDestination((pivot as MapPivotMetro).vanguardiaSignature.arrival);
        if (inca == null) {
            Debug.LogWarning("no incarnation destination for pivot : " + pivot, this);
            return false;
        }

        // Selecting the spawned tiny releases the valid button to this map, which must not validate again.
        setInteractable(false);
        StartCoroutine(spawnAsync(inca));
        return true;
    }

    IEnumerator spawnAsync(LDTSpawnerIncarnation inca) {
        BrainCritterTiny tiny = null;
        inca.doSpawn(selection => tiny = selection);
        // The spawn reports its tiny through the callback, so the coroutine polls each frame and
        // continues only once that has happened.
        yield return new WaitUntil(() => tiny != null);
        TinySelector.instance.setControllableSelection(tiny);
        tiny.optInEphemeral();
        close();
    }
}
