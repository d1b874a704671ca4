/*
 * Simulates a hanging garland as a rope between two anchors and draws it through a sprite shape
 * spline. build reads the anchors from the first and last spline points and settles a rope of
 * default length. setup and deserialize replace the anchors and length and settle the rope again.
 * When rope physics is on, each fixed update steps the rope and rebuilds the spline from its
 * particles.
 */
using UnityEngine;
using DalteLix.Newton;
using fwp.save;
using UnityEngine.U2D;

public class OisterGarland : OisterOrnament, iTiniesSavable
{
    private float averageDistanceBetweenRopeParticles = 3f;

    private Rope rope;
    private SpriteShapeController sshapeController;
    public Vector2[] anchorPoints;

    private DataGarland save=> SaveBlob as DataGarland;

    //save
    public override iTinyBlob createBlob()=>new DataGarland(this);

    [System.Serializable]
    public class DataGarland : TaveBlobBase
    {
        public SerializableVector2[] anchors;
        public float length;

        public DataGarland(iSaveSerializer serializer) : base(serializer)
        {}

        protected override string stringify()
        {
            // Assumes at least two anchors, as in the two-entry array init creates.
            return base.stringify()+string.Format(" anchors {0}/{1} & length: {2}", anchors[0], anchors[1], length);
        }
    }


    protected override void build()
    {
       base.build();
       init();
    }

    //init
    [ContextMenu("Init Rope")]
    public void init()
    {
        sshapeController = gameObject.GetComponent<SpriteShapeController>();

        anchorPoints = new Vector2[2];
        // Spline points are local to the object, so adding the transform position turns the first
        // and last points into world anchors.
        anchorPoints[0] = (Vector2)transform.position + (Vector2)sshapeController.spline.GetPosition(0);
        anchorPoints[1] = (Vector2)transform.position + (Vector2)sshapeController.spline.GetPosition(sshapeController.spline.GetPointCount() - 1);

        rope = new Rope(1);

        updateRopeLength(getDefaultLength());
        rope.simulateToReachRestPosition(Time.fixedDeltaTime);

        updateVisual();
    }

    /// <summary>
    /// Expects init to have run, since it writes into the existing two-entry anchor array; the
    /// object is recentered between the anchors before the rope is rebuilt.
    /// </summary>
    public void setup(Vector2 startAnchor, Vector2 endAnchor, float ropeLength)
    {
        //anchors
        anchorPoints[0]=startAnchor;
        anchorPoints[1]=endAnchor;

        //init position
        transform.position = (anchorPoints[0] + anchorPoints[1]) / 2;

        updateRopeLength(ropeLength);

        rope.simulateToReachRestPosition(Time.fixedDeltaTime);
        updateVisual();
    }

    public Rope getRope()=>rope;

    public float getDefaultLength()
    {
        // Half the anchor distance times pi, the length of a half circle over the span; anchors 4
        // units apart give about 6.28.
        return Vector2.Distance(anchorPoints[0], anchorPoints[1])/2*Mathf.PI;
    }
    public float getLength()
    {
        return rope.getRopeLength();
    }

    public Vector2[] getAnchors()=>anchorPoints;

    public float getAnchorsDistance()=>Vector2.Distance(anchorPoints[0], anchorPoints[1]);


    //action
    public void updateRopeLength(float newLength)
    {
        rope.initWithLength(newLength, averageDistanceBetweenRopeParticles, anchorPoints[0], anchorPoints[1],0.25f);
    }

    public void updateVisual()
    {
        int numberOfPoints = rope.getNumParticles();
        sshapeController.spline.Clear();
        for (int i = 0; i < numberOfPoints; i++)
        {
            // Placeholder points at distinct x positions are inserted first and then moved onto
            // the particles in the next loop.
            sshapeController.spline.InsertPointAt(i, new Vector3(i, 0f, 0f));
        }
        Vector2 startPoint = transform.position;
        for (int i = 0; i < numberOfPoints; i++)
        {
            // Particle positions are made relative to the object because the spline is stored in
            // local space.
            sshapeController.spline.SetPosition(i, (Vector3)rope.particles[i].position - (Vector3)startPoint);
        }
        // Only inner points get tangents, each along the unit direction from the previous particle
        // to the next one; the two ends keep their defaults.
        for (int i = 1; i < numberOfPoints - 1; i++)
        {
            // Calculer la direction du point précédent au suivant
            Vector2 direction = (Vector2)(rope.particles[i + 1].position - rope.particles[i - 1].position).normalized;
            // Définir les tangentes pour le point actuel
            sshapeController.spline.SetTangentMode(i, ShapeTangentMode.Continuous);
            sshapeController.spline.SetLeftTangent(i, -direction);
            sshapeController.spline.SetRightTangent(i, direction);
        }
        sshapeController.RefreshSpriteShape();
    }

    [ContextMenu("Enable Rope Physics")]
    void enableRopePhysics()
    {
        rope.simulate = true;
    }

    protected override void updatefixed()
    {
        base.updatefixed();
        // Nothing moves until simulate is set, for example by the context menu action.
        if(rope.simulate)
        {
            rope.fixedUpdate(Time.fixedDeltaTime);
            updateVisual();
        }
    }

    public override iSaveBlob serialize()
    {
        base.serialize();
        save.anchors = new SerializableVector2[anchorPoints.Length];
        for (int i = 0; i < anchorPoints.Length; i++)
        {
            save.anchors[i] = new SerializableVector2(anchorPoints[i]);
        }
        // Saves the default length computed from the anchors, not the rope's current length.
        save.length=getDefaultLength();
        return save;
    }
    public override void deserialize(iSaveBlob blob)
    {
        base.deserialize(blob);
        setup(save.anchors[0].ToVector2(),save.anchors[1].ToVector2(), save.length);
    }
}
