/*
 * Tween contracts: a control handle that can jump to an elapsed time, be waited on, and expose its
 * context and target, and a typed target that reads and writes the tweened struct value; plus
 * enums for looping, spline shape and which transform property is tweened.
 */
using System.Collections;

namespace Prime31.ZestKit
{
    public interface ITweenControl : ITweenable
    {
        object context { get; }

        void jumpToElapsedTime(float elapsedTime);

        /// <summary>
        /// Returns an IEnumerator so a caller can yield on it from a coroutine.
        /// </summary>
        IEnumerator waitForCompletion();

        object getTargetObject();
    }

    public interface ITweenTarget<T> where T : struct
    {
        void setTweenedValue(T value);

        T getTweenedValue();

        object getTargetObject();
    }

    public enum LoopType
    {
        None,
        RestartFromBeginning,
        PingPong,
    }

    public enum SplineType
    {
        StraightLine,
        QuadraticBezier,
        CubicBezier,
        CatmullRom,
        Bezier,
    }

    public enum TransformTargetType
    {
        Position,
        LocalPosition,
        LocalScale,
        EulerAngles,
        LocalEulerAngles,
    }
}
