/*
 * Drives a door from the hook state of the brain that last started an interaction here.
 * StartInteraction hooks the brain, snapshots its circus count and swing capacity, and turns on
 * polling. Each update then slides the door toward its full or partial open offset while the brain
 * stays hooked. Once the brain is unhooked, the door slides back to its start position, where
 * polling stops.
 */
using UnityEngine;

public class OisterDoorPulley : OisterAttachmentPoint
{
    public Transform door;
    public Vector2 distanceToMoveDoorFullOpen;
    public Vector2 distanceToMoveDoorNotFullOpen;
    public int NbrTinyToOpenDoor;
    public float doorSpeed;

    Vector2 doorDestination;
    int circusCount;
    Vector2 initialPositionDoor;
    KappaToSwing brainSwing;
    bool canCheckHooked;
    
    protected override void build()
    {
        base.build();
        initialPositionDoor = door.transform.position;
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();

        if(canCheckHooked)
        {
            // The count is read once at hook time. For example, with NbrTinyToOpenDoor 3, a count
            // of 3 or more opens the door fully and a count of 2 opens it only partly, moving
            // doorSpeed times the frame time per frame.
            if(brainSwing.Hooked() && circusCount>=NbrTinyToOpenDoor)
                door.position = Vector3.MoveTowards(door.transform.position, (Vector3) initialPositionDoor + (Vector3) distanceToMoveDoorFullOpen , Time.deltaTime * doorSpeed);
            else if(brainSwing.Hooked() && circusCount<NbrTinyToOpenDoor)
                door.position = Vector3.MoveTowards(door.transform.position, (Vector3) initialPositionDoor + (Vector3) distanceToMoveDoorNotFullOpen , Time.deltaTime * doorSpeed);
            else if(!brainSwing.Hooked())
            {
                door.transform.position = Vector3.MoveTowards(door.transform.position, initialPositionDoor , Time.deltaTime * doorSpeed);
                if((Vector2)door.transform.position == initialPositionDoor)
                    canCheckHooked = false;
            }
        }
    }

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        base.StartInteraction(brain, actionUid);
        circusCount = brain.GetConcreteCapacityOfType<KappaCircusProxy>().Count();
        brainSwing = brain.GetConcreteCapacityOfType<KappaToSwing>();
        canCheckHooked = true;
    }

    protected override void drawGiz()
    {
        base.drawGiz();
        Gizmos.color = Color.red;
        Gizmos.DrawLine(door.position, doorDestination);
    }

}
