/// <summary>
/// Slides of OverlayPowerPoint: a slide pivot whose name ends with the value name.
/// </summary>
public enum PowerPointSlide
{
}
