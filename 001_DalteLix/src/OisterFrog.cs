/*
 * Runs a frog that eats flies until a saved count reaches nbrFliesToEat. Each frame without a
 * target it picks the first materialized, not yet processed fly within distanceToGrabFly of the
 * tongue pivot and redirects that fly toward the feed pivot; once the fly comes within
 * catchStuckFlyThreshold of that pivot it sends an "Eat" event to the PlayMaker FSM, increments
 * the save and starts a coroutine that plays sounds, eats the fly and, when the goal is met, runs
 * the ticouts. When the goal is met the frog no longer needs to be materialized.
 */
using System.Collections;
using System.Collections.Generic;
using DalteLix.Tico;
using fwp.save;
using UnityEngine;

public class OisterFrog : OisterActor<BrainBase>, iTiniesSavable
{

    [Header("refs")]
    public LineRenderer tongue;
    public Transform frogTonguePivot;
    public Transform feedFlyPivot;

    [Header("SD")]
    public FMODUnity.StudioEventEmitter emitterCatchFly;
    public FMODUnity.StudioEventEmitter emitterTongStretch;
    public FMODUnity.StudioEventEmitter emitterTongRetract;
    
    public int nbrFliesToEat;
    [Header("balancing")]
    public float distanceToGrabFly = 10f;
    public float timeToCatch = 3f;
    [SerializeField] float catchStuckFlyThreshold = 0.5f;
    [SerializeField] float eatAnimDelay = 0.65f;


    [SerializeField, ReadOnly] OisterFly flyTarget;
    /// <summary>
    /// Every fly the frog has targeted is added here and not removed in this class, so each fly is
    /// chosen at most once.
    /// </summary>
    [SerializeField, ReadOnly] List<OisterFly> processedFlies;

    /// <summary>
    /// Set while a catch is in progress so TryToCatchFly does not call eatFly again before the
    /// coroutine finishes.
    /// </summary>
    bool catchedFly;


    public int NbEaten
    {
        get
        {
            return save.Get();
        }
    }

    /// <summary>
    /// With nbrFliesToEat at 3, the frog counts as complete once the saved count reaches 3.
    /// </summary>
    public bool IsCompleted => NbEaten >= nbrFliesToEat;

    // --------- SAVE ------------ //

    TaveInt save => SaveBlob as TaveInt;

    public override iTinyBlob createBlob()
    {
        return new TaveInt(this);
    }

    // ---------------------------- //

    protected override void setupDelayed()
    {
        base.setupDelayed();
        tongueReset();
    }

    /// <summary>
    /// Because the count comes from the save blob, a completed frog keeps reporting that it need
    /// not be materialized.
    /// </summary>
    protected override bool mustBeMaterialized()
    {
        if(IsCompleted)
        {
            return false;
        }
        return base.mustBeMaterialized();
    }

    protected override void ActOn(BrainBase brain)
    {

    }

    protected override bool CanActOn(BrainBase brain)
    {
        return true;
    }
    protected override void OnTargetAdded(BrainBase brain)
    {
        base.OnTargetAdded(brain);
        Debug.Log(brain);
    }

    void tongueReset()
    {
        tongue.SetPosition(0, Vector3.zero);
        tongue.SetPosition(1, Vector3.zero);
    }

    

    
    Transform getDistanceCheckOrigin()
    {
        return frogTonguePivot;
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();

        if(flyTarget == null){
            TryToGetFlyTarget();
        }

        // A new target found this frame is checked for the catch in the same frame.
        if (flyTarget != null && !catchedFly)
        {
            TryToCatchFly();
        }
    }


    void TryToGetFlyTarget()
    {
        var fiesGroup = TinyFacebook.getGroup<OisterFly>();
        foreach (var fly in fiesGroup)
        {
            if (!fly.isMaterialized())
            {
                continue;
            }

            if (processedFlies.Contains(fly))
            {
                continue;
            }

            // A fly at exactly distanceToGrabFly or farther is skipped; the check is made from the
            // tongue pivot.
            if (Vector2.Distance(getDistanceCheckOrigin().position, fly.transform.position) >= distanceToGrabFly)
            {
                continue;
            }

            processedFlies.Add(fly);

            flyTarget = fly;
            // The fly is steered toward the feed pivot; TryToCatchFly then waits for it to get
            // close there.
            fly.feedOverridePosition((Vector2)feedFlyPivot.position);
            return;
        }
    }

    void TryToCatchFly()
    {
        // The catch fires only when the fly is closer than the threshold, e.g. 0.4 against the
        // default 0.5.
        if (Vector2.Distance(flyTarget.transform.position, feedFlyPivot.position) >= catchStuckFlyThreshold)
        {
            return;
        }
        catchedFly = true;

        // Place emitters
        emitterCatchFly.transform.position = feedFlyPivot.position;
        emitterTongRetract.transform.position = feedFlyPivot.position;
        eatFly();
    }

    void eatFly()
    {
        new TicoutSendPlaymakerEvent()
        {
            fsm = frogManagerFSM,
            eventName = "Eat"
        }.Execute();

        // The count is incremented before the coroutine starts, so the IsCompleted check inside it
        // sees the fly just eaten.
        save.Inc();
        StartCoroutine(EatFlyRoutine());
    }
    
    public PlayMakerFSM frogManagerFSM;
    [SerializeReference, SubclassSelector] public Ticout[] ticouts;

    IEnumerator EatFlyRoutine()
    {
        
        // The target is cleared at once, so during the delay the update may already pick the next
        // fly, but it cannot catch it until catchedFly is reset below.
        var eatenFly = flyTarget;
        flyTarget = null;
        yield return new WaitForSeconds(eatAnimDelay);

        // Sound Design
        FmodWrapper.Wrapper.playSpecificEmitter(emitterCatchFly, "");
        FmodWrapper.Wrapper.playSpecificEmitter(emitterTongRetract, "");
        FmodWrapper.Wrapper.stopSpecificEmitter(emitterTongStretch, "");
        eatenFly.beEaten();

        eatenFly.cancelOverride();
        catchedFly = false;
        
        // Ticouts run on the eat that reaches the goal, and again on any later eat because the
        // test is greater-or-equal.
        if(IsCompleted)
        {
            foreach(Ticout ticout in ticouts)
            {
                ticout.Execute();
            }
        }
        // The catch and retract sounds are left playing for 0.33 seconds before being stopped.
        yield return new WaitForSeconds(0.33f);


        // Sound design
        FmodWrapper.Wrapper.stopSpecificEmitter(emitterCatchFly, "");       
        FmodWrapper.Wrapper.stopSpecificEmitter(emitterTongRetract, "");
        FmodWrapper.Wrapper.stopSpecificEmitter(emitterTongStretch, "");
    }

    protected override void drawGizSelec()
    {
        base.drawGizSelec();

        var origin = getDistanceCheckOrigin().position;

        // Draws the grab range as a translucent yellow sphere, and the line to the target red
        // while a catch runs, green otherwise.
        Gizmos.color = new Color(1f, 0.92f, 0.016f, .3f);
        Gizmos.DrawSphere(origin, distanceToGrabFly);

        if (flyTarget != null)
        {
            Gizmos.color = catchedFly ? Color.red : Color.green;
            Gizmos.DrawLine(origin, flyTarget.transform.position);
        }
    }


}
