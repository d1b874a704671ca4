/*
 * An ordered list of unlock steps, each pairing a building count and a tiny count with an
 * animatic; uint keeps the counts non-negative.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Data/lantern unlocks", order = 1)]
public class DataLanternUnlocks : TiniesScriptable
{
    [System.Serializable]
    public struct UnlockStep
    {
        public uint numBuildingsToUnlockStep;
        public uint numTiniesToUnlock;
        public DataAnimatic animatic;
    }
    public UnlockStep[] unlockSteps;
}
