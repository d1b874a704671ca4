/*
 * Builds a TicoutPlayFMODEmitter from a required FSM object, which gives a null emitter when the
 * object is not a StudioEventEmitter.
 */
using FMODUnity;
using HutongGames.PlayMaker;
using DalteLix.Tico;

public class TicoutMakerPlayFMODEmitter : FsmStateTicoutAction
{
    [ObjectType(typeof(StudioEventEmitter)), RequiredField]
    public FsmObject emitter;

    protected override Ticout CreateTicout()
    {
        return new TicoutPlayFMODEmitter()
        {
            emitter = emitter.Value as StudioEventEmitter,
        };
    }
}
