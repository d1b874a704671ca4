/*
 * Option sets for tween settings: loop behaviour, where position, rotation and scale start or end,
 * how rotation interpolates, and whether a tween runs To or From its target.
 */
namespace HutongGames.PlayMaker.TweenEnums
{
    public enum LoopType
    {
        None,
        Loop,
        PingPong,
    }

    public enum PositionOptions
    {
        CurrentPosition,
        WorldPosition,
        LocalPosition,
        WorldOffset,
        LocalOffset,
        TargetGameObject,
    }

    public enum RotationInterpolation
    {
        Spherical,
        Linear,
    }

    public enum RotationOptions
    {
        CurrentRotation,
        WorldRotation,
        LocalRotation,
        WorldOffsetRotation,
        LocalOffsetRotation,
        MatchGameObjectRotation,
    }

    public enum ScaleOptions
    {
        CurrentScale,
        LocalScale,
        MultiplyScale,
        AddToScale,
        MatchGameObject,
    }

    public enum TargetValueOptions
    {
        CurrentValue,
        Offset,
        Value,
    }

    public enum TweenDirection
    {
        /// <summary>
        /// To is value 0, so it is what an unset direction field holds.
        /// </summary>
        To,
        From,
    }
}
