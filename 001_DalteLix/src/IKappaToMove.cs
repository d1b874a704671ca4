/// <summary>
/// Horizontal movement by a motion value, stopping, and a speed factor that can be read and set.
/// </summary>
public interface IKappaToMove
{
    void MoveAccordingTo(float horizontalMotion);
    void Stop();
    void SetSpeedFactor(float value);
    float GetSpeedFactor();
}
