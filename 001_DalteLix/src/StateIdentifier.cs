/// <summary>
/// An animator state driven by script: its layer, its name, and the bool parameter that enters it.
/// </summary>
public class StateIdentifier
{
    public readonly string layerName;
    public readonly string stateName;
    public readonly string parameterName;

    public StateIdentifier(string layerName, string stateName, string parameterName)
    {
        this.layerName = layerName;
        this.stateName = stateName;
        this.parameterName = parameterName;
    }
}
