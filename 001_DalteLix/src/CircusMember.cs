/*
 * Bundles one circus participant's brain, controller, circus proxy and transform, each set once by
 * the constructor and readable by any code.
 */
using UnityEngine;

public class CircusMember
{
    public CircusMember(BrainBase brain, KappaController controller, KappaCircusProxy circus, Transform transform)
    {
        this.brain = brain;
        this.controller = controller;
        this.circusProxy = circus;
        this.transform = transform;
    }

    public BrainBase brain { get; private set; }
    public KappaController controller { get; private set; }
    public KappaCircusProxy circusProxy { get; private set; }
    public Transform transform { get; private set; }
}
