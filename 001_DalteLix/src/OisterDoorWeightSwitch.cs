/*
 * Moves a door according to how many tinies are stacked on this actor. Targets the base actor adds
 * or removes are kept in tiniesOn. On each update the stack height is read from the first tiny,
 * and the door slides toward the full-open offset, the partial offset or its start position at
 * doorSpeed units per second. canTryOpenDoor turns these updates on when a tiny arrives and off
 * once the door is back home with nobody on the switch.
 */
using System.Collections.Generic;
using UnityEngine;

public class OisterDoorWeightSwitch : OisterActor<BrainBase>
{
    public GameObject door;
    public int nbrTiniesStackedToOpenDoor;
    public float doorSpeed;
    public Vector2 distanceToMoveDoorFullOpen;
    public Vector2 distanceToMoveDoorNotFullOpen;
    private int nbrTiniesStacked;
    private bool canTryOpenDoor;
    private Vector2 initialPositionDoor;
    private List<BrainCritterTiny> tiniesOn = new List<BrainCritterTiny>();

    public bool HasTinyOn => tiniesOn.Count > 0;

    protected override void build()
    {
        base.build();

        if (door == null)
        {
            Debug.LogError("no door ref ?", this);
        }
        else
        {
            // The start position is captured at build, and both offsets are measured from it.
            initialPositionDoor = door.transform.position;
        }

        canTryOpenDoor = false;
    }

    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);

        BrainCritterTiny tiny = brain as BrainCritterTiny;
        if (tiny == null)
        {
            Debug.LogError("not a tiny given ? brain=" + brain, brain);
            return;
        }
        tiniesOn.Add(tiny);
        canTryOpenDoor = true;
    }

    protected override void OnTargetRemoved(BrainBase brain)
    {
        base.OnTargetRemoved(brain);

        BrainCritterTiny tiny = brain as BrainCritterTiny;
        if (tiny == null)
        {
            Debug.LogError("not a tiny given ? ", this);
            return;
        }
        tiniesOn.Remove(tiny);
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();

        if (canTryOpenDoor == false)
        {
            return;
        }

        if (HasTinyOn)
        {
            KappaToStack kappaToStack = tiniesOn[0].GetConcreteCapacityOfType<KappaToStack>();
            // Counts the first tiny plus the tinies above it; with a threshold of 3, a tiny
            // carrying two others gives 1 + 2 = 3 and the door opens fully.
            nbrTiniesStacked = kappaToStack.AboveEntitiesCount() + 1;
            Debug.Log("NBR TINIES: " + nbrTiniesStacked);
        }
        else
        {
            nbrTiniesStacked = 0;
        }

        if (nbrTiniesStacked >= nbrTiniesStackedToOpenDoor)
        {
            Debug.Log("FULL OPEN");
            door.transform.position = Vector3.MoveTowards(door.transform.position, (initialPositionDoor + distanceToMoveDoorFullOpen), Time.deltaTime * doorSpeed);
        }
        else
        {
            if (nbrTiniesStacked < nbrTiniesStackedToOpenDoor && tiniesOn.Count != 0)
            {
                Debug.Log("NOT FULL OPEN");
                door.transform.position = Vector2.MoveTowards(door.transform.position, initialPositionDoor + distanceToMoveDoorNotFullOpen, Time.deltaTime * doorSpeed);
            } else
            {
                if (tiniesOn.Count == 0)
                {
                    Debug.Log("CLOSE");
                    door.transform.position = Vector3.MoveTowards(door.transform.position, initialPositionDoor, Time.deltaTime * doorSpeed);
                    // Exact equality is reached because MoveTowards lands exactly on the target
                    // once the target is within one step.
                    if ((Vector2)door.transform.position == initialPositionDoor)
                    {
                        canTryOpenDoor = false;
                    }
                }   
            }  
        }
    }

    // no cmd relation
    protected override void ActOn(BrainBase brain)
    {
        
    }

    /// <summary>
    /// Every brain is accepted and ActOn does nothing, so the switch reacts only through targets
    /// being added and removed.
    /// </summary>
    protected override bool CanActOn(BrainBase brain)
    {
        return true;
    }
}
