/*
 * Runs a ticout that stops the chosen FMOD StudioEventEmitter; an object of another type reaches
 * it as null.
 */
using FMODUnity;
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class MakerFmodStopEmitter : FsmStateTicoutAction
{
    [RequiredField, ObjectType(typeof(StudioEventEmitter))]
    public FsmObject emitter;

    protected override Ticout CreateTicout()
    {
        return new TicoutStopFMODEmitter() { emitter = this.emitter.Value as StudioEventEmitter };
    }
}
