using FMODUnity;

/// <summary>
/// A global FMOD parameter by name, keeping the last value or label sent to it for the debug view.
/// </summary>
public class FmodTrackerGlobalParameter
{
    public readonly string parameter;

    float value;
    string label;

    public FmodTrackerGlobalParameter(string parameter)
    {
        this.parameter = parameter;
    }

    public void setValue(float value)
    {
        this.value = value;
        label = null;
        RuntimeManager.StudioSystem.setParameterByName(parameter, value);
    }

    /// <summary>
    /// Labelled parameters take the label text, for example a biome name.
    /// </summary>
    public void setValue(string label)
    {
        this.label = label;
        RuntimeManager.StudioSystem.setParameterByNameWithLabel(parameter, label);
    }

    public string stringify()
    {
        return parameter + " : " + (label ?? value.ToString());
    }
}
