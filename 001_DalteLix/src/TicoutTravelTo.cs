/*
 * Base travel step. Execute builds a connector, lets the subclass fill in the destination miome
 * through injectDestination, checks it, and calls MiomesStreamer.travelToMiome.
 * TicoutTravelToSpecific uses the picked miome, and TicoutTravelToVillage always uses
 * village_common.
 */
using System;
using UnityEngine;
using DalteLix.Singleton;
using DalteLix.Tico;

public abstract class TicoutTravelTo : Ticout {
    public string arrival;

    public string postcardOnArrival;

    [Tooltip("don't use vestiaire, use actual last known team")]
    public bool useDynamicTeam;

    protected abstract void injectDestination(InfoConnector conn);

    public override void Execute(System.Action onDone) {
        if (useDynamicTeam) {
            GlobalTeamExplo.Instance.featureTeam.recordTeam();
        }

        // Any tiny selection is cleared before travelling; a missing TinySelector is skipped.
        TinySelector.instance?.deselectTinies();

        InfoConnector destinationConn = null;
        InfoConnectorArrival destinationArrival = null;
        // A non-empty arrival builds an InfoConnectorArrival that must pass isValid. An empty
        // arrival uses a plain InfoConnector, which is never validated.
        if (!string.IsNullOrEmpty(arrival)) {
            destinationArrival = new InfoConnectorArrival();
            destinationArrival.arrival = arrival;
            destinationConn = destinationArrival;
        }
        else {
            destinationConn = new InfoConnector();
        }
        injectDestination(destinationConn);

        // Travel runs unless an arrival connector exists and is invalid. In that case only errors
        // are logged, with no postcard and no save mark, and onDone still fires.
        if (!(destinationArrival == null || destinationArrival.isValid())) {
            Debug.LogError("/! arrival is invalid");
            Debug.LogError($"biome:{destinationArrival.Biome}   destination:{destinationArrival.Destination} arr:{destinationArrival.arrival}");
        }
        else {
            if (!string.IsNullOrEmpty(postcardOnArrival)) {
                PostOffice.fetchPost("PO&cine")
                    .sendPostcard(postcardOnArrival);
            }

            if (SaveMgr.HasSave) {
                SaveMgr.SaveActive.setDirty("travel");
            }

            MiomesStreamer.travelToMiome(destinationConn);
        }

        onDone?.Invoke();
    }
}

[Serializable]
public class TicoutTravelToSpecific : TicoutTravelTo {
    [MiomeStringPicker]
    public string miome;

    protected override void injectDestination(InfoConnector arr) {
        arr.setupMiomeSignature(miome);
    }
}

[Serializable]
public class TicoutTravelToVillage : TicoutTravelTo {
    protected override void injectDestination(InfoConnector arr) {
        arr.setupMiomeSignature("village_common");
    }
}
