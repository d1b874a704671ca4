/*
 * Asks the FMOD wrapper to stop the given StudioEventEmitter, then completes immediately.
 */
using FMODUnity;
using DalteLix.Tico;

[System.Serializable]
public class TicoutStopFMODEmitter : Ticout {
    public StudioEventEmitter emitter;

    public override void Execute(System.Action onDone) {
        FmodWrapper.Wrapper.stopSpecificEmitter(emitter);
        onDone?.Invoke();
    }
}
