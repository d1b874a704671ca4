/*
 * Draws a verlet rope between two fixation points through a line renderer. Setup builds the rope
 * from size, each frame draws it, and each fixed step advances its simulation by fixedDeltaTime.
 * Detach releases it when it exists.
 */
using UnityEngine;

public class RopeVisual : TiniesObjectUpdate
{
    public Transform fixationPoint1;
    public Transform fixationPoint2;
    public LineRenderer lineRender;

    VerletRope rope;

    /// <summary>
    /// j'ai besoin de la taille (et d'autres har har) avant même d'awake
    /// </summary>
    [Min(0.02f)]
	public float size = 1f; 

    protected override void setupInternal()
    {
        base.setupInternal();

        rope = VerletRope.AttachedRope(lineRender, new VerletRopeParameters(size), fixationPoint1, fixationPoint2);
    }

    [ContextMenu("Detach")]
    public void Detach()
    {
		rope?.Detach();
    }

    protected override void update()
    {
        base.update();
        
        rope.Draw();
    }

    protected override void updatefixed()
    {
        base.updatefixed();

        rope.FixedUpdate(Time.fixedDeltaTime);
    }
}
