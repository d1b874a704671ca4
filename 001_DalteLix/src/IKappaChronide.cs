/// <summary>
/// A capacity that follows its brain time scale.
/// </summary>
public interface IKappaChronide : DalteLix.Chronos.IChronide
{
}
