/*
 * Lets the creature be carried by up to two other brains, each pulling one handle through a
 * physics target joint. LateInit, which needs the handle info fetched in Init, adds two disabled
 * TargetJoint2D components anchored at the handle positions. SetCarrier records a carrier and
 * enables its joint; each fixed update moves every carried joint's target to its carrier's
 * position plus that carrier's visual top. BeDropped releases all carriers unless dropping was
 * turned off, and both attach and drop raise a local event and a broker message.
 */
using DalteLix.PubSub;
using UnityEngine;

public class KappaToBeCarried : KappaAction
{
    [SerializeField] bool becomeCrawler = true;
    bool droppable = true;
    KappaHandlesInfo handles;
    TargetJoint2D[] joints;
    BrainBase[] carriers;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        handles = brain.GetConcreteCapacityOfType<KappaHandlesInfo>();
    }

    public override void LateInit()
    {
        base.LateInit();
        joints = new TargetJoint2D[2];
        joints[0] = CreateAndConfigureJoint(handles.GetHandle(0).localPosition);
        joints[1] = CreateAndConfigureJoint(handles.GetHandle(1).localPosition);
        carriers = new BrainBase[joints.Length];
    }

    public override void dematerialize()
    {
        base.dematerialize();
        // because of race condition between update method of the carry action when released dematerialize and awaken
        droppable = true;
    }

    private TargetJoint2D CreateAndConfigureJoint(Vector2 anchor)
    {
        TargetJoint2D joint = brain.gameObject.AddComponent<TargetJoint2D>();
        joint.autoConfigureTarget = false;
        joint.anchor = anchor;
        joint.enabled = false;
        return joint;
    }

    public void SetDroppable(bool value) {
        droppable = value;
    }

    /// <summary>
    /// Reports false before LateInit has built the joints.
    /// </summary>
    public bool IsBeingCarried() => joints != null && joints[0].enabled;

    public void SetCarrier(int index, BrainBase brain) {
        // Only index 0 or 1 is accepted; a larger index is ignored and nothing is dispatched. The
        // brain parameter shadows the field, so crawling is switched on for the carrier.
        if (index < joints.Length) {
            carriers[index] = brain;
            joints[index].enabled = true;
            BrainUtility.SetCrawlingActive(brain, true);
            dispatcher?.Dispatch(GameplayEvents.ATTACHED);
            MessageBroker.instance.Publish(this, new CarriedStatusUpdateEvent(this, true));
        }
    }

    public bool BeDropped() {
        // When not droppable, the carriers stay attached and false tells the caller the drop was
        // refused.
        if (!droppable) {
            return false;
        }
        for (int i = 0; i < carriers.Length; i++) {
            carriers[i] = null;
            joints[i].enabled = false;
        }
        dispatcher?.Dispatch(GameplayEvents.DROPPED);
        MessageBroker.instance.Publish(this, new CarriedStatusUpdateEvent(this, false));
        return true;
    }

    public override void updateFixedKappa(float fdt)
    {
        base.updateFixedKappa(fdt);
        UpdateJointTargetPosition();
    }

    private void UpdateJointTargetPosition()
    {
        for (int i = 0; i < carriers.Length; i++) {
            BrainBase brain = carriers[i];
            if (brain == null) {
                continue;
            }
            joints[i].target = brain.position + brain.GetConcreteCapacityOfType<KappaVisualInfo>().top;
        }
    }


}
