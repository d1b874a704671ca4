/// <summary>
/// An area with a bounding box, an overlap test against another box, and a usability check.
/// </summary>
public interface ITriggerArea
{
    BoundingBox getBbox();
    bool inArea(BoundingBox other);
    bool IsUsable();
}
