using FMODUnity;

/// <summary>
/// A parameter of one emitter event.
/// </summary>
public class FmodTrackerEmitterParameter
{
    public readonly StudioEventEmitter emitter;
    public readonly string parameter;

    public FmodTrackerEmitterParameter(StudioEventEmitter emitter, string parameter)
    {
        this.emitter = emitter;
        this.parameter = parameter;
    }

    public void setValue(float value)
    {
        setEmitterParamFloat(emitter, parameter, value);
    }

    /// <summary>
    /// A missing emitter is skipped.
    /// </summary>
    public static void setEmitterParamFloat(StudioEventEmitter emitter, string parameter, float value)
    {
        if (emitter == null) return;
        emitter.SetParameter(parameter, value);
    }
}
