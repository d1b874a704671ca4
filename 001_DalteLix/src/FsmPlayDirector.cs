/*
 * Casts the object variable to a PlayableDirector, starts playback, and finishes without waiting
 * for the timeline.
 */
using UnityEngine;

public class FsmPlayDirector : HutongGames.PlayMaker.FsmStateAction {
    [HutongGames.PlayMaker.ObjectType(typeof(UnityEngine.Playables.PlayableDirector))]
    public HutongGames.PlayMaker.FsmObject director;
    
    public override void OnEnter() {
        base.OnEnter();
        ((UnityEngine.Playables.PlayableDirector)director.Value).Play();
        Finish();
    }
}
