/*
 * Moves every team member that lies outside the main camera's frame to one point just past the
 * chosen left or right screen edge, then completes.
 */
using DalteLix.Tico;
using System;
using UnityEngine;
using DalteLix.Singleton;
[Serializable]
public class TicoutRegroupScatteredToScreenBorder : Ticout{
	public Side side = Side.Left;
    public bool overrideHeight = false;
    [VisibleWhenBool(nameof(overrideHeight), true),Range(0f, 1f)]
    public float height = 0.5f;
    public override void Execute(Action onDone) {
        FindCandidatesAndTeleportThemTo(ComputeTeleportPosition());
        onDone?.Invoke();
    }

    /// <summary>
    /// Viewport x is 0 for Left and 1 for Right, and y is height or 0.5. The distance is minus the
    /// camera's z, so a camera at z=-10 gives 10. The result is then shifted 5 world units outward,
    /// for example 5 to the left for Left.
    /// </summary>
    Vector2 ComputeTeleportPosition() => Camera.main.ViewportToWorldPoint(
            new(
                (int)side == 0 ? 0 : 1,
                overrideHeight ? height : 0.5f,
                Camera.main.transform.position.z * -1
                )
            ) + (5f * ((int)side == 0 ? Vector3.left : Vector3.right));

    void FindCandidatesAndTeleportThemTo(Vector2 position)
    {
	    foreach ( var tinyBrain in Singleton<TinyTeam>.instance ) {
		    // Members already inside the frame keep their position, and all outside ones are
		    // stacked on the same point.
		    if ( !Camera.main.IsWithinFrame(tinyBrain.transform) )
			    tinyBrain.position = position;
	    }
    }

    public enum Side
    {
	    Left,
	    Right,
    }
}
