/*
 * Spawns the exploration team's jobs through the configured arrival spawner. It can queue the
 * spawned selection, and finishes when spawning calls back.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Serialization;

public class FsmSpawnExploTeam : FsmStateAction {
    public LDTSpawnerArrival arrival;
    public bool selectDefaultSpawned = true;

    public override void OnEnter() {
        base.OnEnter();

        if (arrival == null) {
            Debug.LogError("no arrival setup ?", Fsm.GameObject);
            Finish();
            return;
        }
        // Job identifiers come from the global exploration team. An empty list is logged as a
        // setup error and ends the action without spawning.
        string[] DEFD = GlobalTeamExplo.Instance.featureTeam.Jobs;

        if (DEFD.Length == 0) {
            Debug.LogError("team explo instance has no team ?", Fsm.GameObject);
            Finish();
            return;
        }
        arrival.doSpawnSpecifics(DEFD, (selection) => {
            if (selectDefaultSpawned) {
                TinySelector.instance.queueSelection(selection);
            }
            Finish();
        });
    }
}
