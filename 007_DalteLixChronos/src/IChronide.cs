/*
 * Receives each new time scale and its ratio to the previous one.
 */
namespace DalteLix.Chronos
{
    public interface IChronide
    {
        void SetTimeScale(float value, float variationRate);
    }
}
