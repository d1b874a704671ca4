/*
 * When visible is true, it shows the biome in the discovery feedback and records the biome through
 * SaveViewEvents. Otherwise it hides the feedback. The achievement unlock is attempted in both
 * cases.
 */
using System;
using DalteLix.Tico;
using UnityEngine;

[Serializable]
public class TicoutBiomeDiscovery : Ticout {
    public TinyBiome biome;
    public bool visible;
    [Obsolete("Not used anymore, instead set in AnimData_DiscoveryFeedback")]
    public float aliveTimer;

    public TachievementVisit achievement;

    public override void Execute (Action onDone)
	{
		if(visible){
            CommonUiMgr.instance.discoveryFeedback.callBiome(biome);
            SaveViewEvents.discoverBiome(biome);
		}
		else{
			CommonUiMgr.instance.discoveryFeedback.HideBiome();
		}
        // The null-conditional skips the unlock when no achievements instance exists.
        TiniesAchievements.Instance?.unlock(achievement);
        onDone?.Invoke();
    }
}
