/*
 * Runs a play-video command built from the animatic, miome and arrival fields. It finishes only
 * when that command calls back.
 */
using HutongGames.PlayMaker;

public class FsmPlayVideo : FsmStateAction {
    public DataAnimatic animatic;
    [MiomeStringPicker]
    public string miome;
    public string arrival;
    
    public override void OnEnter() {
        base.OnEnter();
        new TicoutPlayVideo() {
            animatic = animatic,
            miome = miome,
            arrival = arrival
        }.Execute(() => { Finish(); });
    }
}
