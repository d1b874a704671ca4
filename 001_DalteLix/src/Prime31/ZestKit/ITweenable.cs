namespace Prime31.ZestKit
{
    /// <summary>
    /// The base of every tween: ticked once a frame until tick returns true.
    /// </summary>
    public interface ITweenable
    {
        bool tick();

        void recycleSelf();

        bool isRunning();

        void start();

        void pause();

        void resume();

        void stop(bool bringToCompletion = false);
    }
}
