/*
 * Makes the area a bounded fluid for the currently selected diving brain. On entry it registers
 * the box top as a fluid surface, cleans melasse and switches the controller to an in-fluid state;
 * on exit it removes that surface. Each tick it pushes the brain back towards the centre while it
 * moves outward, and forgets it once it is no longer selected. Setup places the sound tracker's
 * four points at the box corners.
 */
using UnityEngine;

public class OisterWaterfall : OisterActor<BrainBase>
{
    [SerializeField]
    private float edgeRepulsionStrength = 100;
    private BoundingBoxBounds bboxbounds;
    [SerializeField]
    private TinyTrackerObjectInZone tinyTrackerObjectInZone;

    protected override void build() {
        base.build();
        // The result is null when the box is not a BoundingBoxBounds. setupInternal and the
        // repulsion both read it.
        bboxbounds = Bbox as BoundingBoxBounds;
    }

    protected override void setupInternal() {
        base.setupInternal();
        if (tinyTrackerObjectInZone != null) {
            // The corners are built from the transform position ± local extents, so they match the
            // box only when it is centred on this transform.
            Vector3 extents = bboxbounds.bbLocal.extents;
            float min_x = transform.position.x - extents.x;
            float max_x = transform.position.x + extents.x;
            float min_y = transform.position.y - extents.y;
            float max_y = transform.position.y + extents.y;
            setSoundPositionTracker(min_x, max_x, min_y, max_y);
        }
    }

    protected override bool CanActOn(BrainBase brain)
    {
        // Only the selected controllable is accepted. ActOn forgets it once the selection moves
        // away.
        return brain.HasCapacityOfType<KappaToDive>() && IsSelection(brain);
    }

    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);

        var kappaInfo = brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>();
        kappaInfo.EnterBoundedFluid();
        // The top of the world box is added as a surface; OnTargetRemoved removes the same value.
        kappaInfo.AddSurface(((BoundingBoxBounds)(object)Bbox).bbWorld.max.y);

        brain.GetConcreteCapacityOfType<KappaDirtyMelasse>()?.CleanUp();

        brain.controller.SetState<MastaInTheFluidDepthsInput>();
    }

    protected override void OnTargetRemoved(BrainBase brain)
    {
        base.OnTargetRemoved(brain);

        var kappaInfo = brain.GetConcreteCapacityOfType<KappaSubmergenceInfo>();
        kappaInfo.RemoveSurface(((BoundingBoxBounds)(object)Bbox).bbWorld.max.y);
        kappaInfo.ExitBoundedFluid();
    }

    protected override void ActOn(BrainBase brain)
    {
        ApplyEdgeRepulsionTo(brain);
        if (!IsSelection(brain))
            Forget(brain);
    }

    void ApplyEdgeRepulsionTo(BrainBase brain) {
        KappaRigidbody2DProxy kappa = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();

        // This is a horizontal offset from the centre, positive when the brain is left of it.
        float verticalDistanceBetweenForceAppliedAndCenter = bboxbounds.center.x - brain.position.x;

        // Points towards the centre: right when the brain is left of the centre, left otherwise.
        Vector2 repulseOrientation = verticalDistanceBetweenForceAppliedAndCenter > 0 ? Vector2.right : Vector2.left;
        // apply repulsion only if kappa moves away from center, without this condition many annoying things happen
        if (Vector2.Dot(repulseOrientation, kappa.GetVelocity()) < 0) {
            // The factor grows linearly from 0 at the centre to 1 at the edge. For example, width
            // 4 and offset 1.5 give 0.75, which with strength 100 is a force of 75.
            float repulsionFactor = Mathf.Abs(verticalDistanceBetweenForceAppliedAndCenter) / (bboxbounds.sizeWidth / 2);
            kappa.AddForce(repulseOrientation * repulsionFactor * edgeRepulsionStrength);
        }
    }

    bool IsSelection(BrainBase brain) {
        return TinySelector.instance.getCurrentControllable() == brain;
    }

    void setSoundPositionTracker(float min_x, float max_x, float min_y, float max_y) {
        if (tinyTrackerObjectInZone == null) {
            return;
        }
        // Only a four-point tracker gets the corners: 0 bottom-left, 1 bottom-right, 2 top-left, 3
        // top-right. setupPointsChildren runs either way.
        if (tinyTrackerObjectInZone.pointsPositions.Length == 4) {
            tinyTrackerObjectInZone.pointsPositions[0] = new Vector3(min_x, min_y, 0);
            tinyTrackerObjectInZone.pointsPositions[1] = new Vector3(max_x, min_y, 0);
            tinyTrackerObjectInZone.pointsPositions[2] = new Vector3(min_x, max_y, 0);
            tinyTrackerObjectInZone.pointsPositions[3] = new Vector3(max_x, max_y, 0);
        }
        tinyTrackerObjectInZone.setupPointsChildren();
    }
}
