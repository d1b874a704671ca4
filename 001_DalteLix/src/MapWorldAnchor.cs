/// <summary>
/// Base for world anchors that a map search can match against a filter string.
/// </summary>
public abstract class MapWorldAnchor : TiniesObjectUpdateOptIn {
    public abstract bool isTarget(string filter);
}
