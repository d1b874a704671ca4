/*
 * Map hint for a giga entry that, after setting the base icon state, also writes the current giga
 * population count into its label.
 */
using TMPro;
using UnityEngine;

public class MapGiga : MapHint {
    public DataCondevMajor condevPopulation;
    public TextMeshPro     dynamicPopCount;
    public TextMeshPro     dynamicTargetCount;

    public  SignatureGiga Giga => signature as SignatureGiga;


    public override void evalPresence() {
        base.evalPresence();

        dynamicPopCount?.SetText(SaveViewEvents.CountPopulationGiga().ToString());
    }

}
