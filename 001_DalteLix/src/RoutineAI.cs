/*
 * Runs a tiny critter through a looping list of activities: a short idle, then a walk along the
 * construction nav graph to a randomly chosen building. Init must run before materialize, which
 * starts the first activity; updateKappa then ticks the current activity and moves to the next
 * once it reports Finished. When a cooldown has run out and another RoutineAI is within 3 units,
 * both are put into one shared debate activity inserted right after their current activity, and it
 * is dropped from the list once it ends. Each activity switches the critter's KappaController into
 * the controller state it needs.
 */
using DalteLix;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections.ObjectModel;
using DalteLix.Phyla;

public class RoutineAI : KappaBase
{
    public bool DEBUG = false;
    BrainCritterTiny aiTiny;

    /// <summary>
    /// Every active RoutineAI in the scene, this one included; gathered once in materialize and
    /// cleared in dematerialize.
    /// </summary>
    RoutineAI[] others;

    List<AIActivity> activitySequence;
    int currentActivity;

    /// <summary>
    /// Seconds until the next proximity check. It starts at 0, so the first check runs on the first
    /// update outside a debate, and it is set to 20 when a debate starts.
    /// </summary>
    float groupActivityCooldown;

    ReadOnlyCollection<OisterBuilding> buildings;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        aiTiny = brain as BrainCritterTiny;

        // The base loop holds two activities in this order: chill at index 0, then follow a nav
        // path at index 1.
        activitySequence = new List<AIActivity>();

        AIActivityChill chill = new AIActivityChill();
        chill.init(aiTiny);
        activitySequence.Add(chill);

        AIActivityFollowNavPath goTo = new AIActivityFollowNavPath();
        goTo.init(aiTiny);
        activitySequence.Add(goTo);
    }

    public override void materialize()
    {
        base.materialize();

        others = FindObjectsByType<RoutineAI>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);

        buildings = TinyFacebook.getGroup<OisterBuilding>();

        currentActivity = 0;
        // Index 0 is the chill activity, so every materialize begins with an idle pause.
        activitySequence[currentActivity].engageActivity();
    }

    public override void dematerialize()
    {
        base.dematerialize();
        others = null;
        buildings = null;
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);

        activitySequence[currentActivity].udpateActivity();

        if (DEBUG)
            activitySequence[currentActivity].DrawDebug();

        if (activitySequence[currentActivity].Finished)
        {
            // A group activity runs only once: it is removed so the loop goes back to the two base
            // activities.
            if (activitySequence[currentActivity] is AIGroupActivity)
                activitySequence.RemoveAt(currentActivity);
            engageNextActivity();
        }

        // No new debate is looked for while a debate is the current activity.
        if (!(activitySequence[currentActivity] is AIGroupActivityDebate))
        {
            // Counts down with Time.deltaTime rather than the dt passed in.
            groupActivityCooldown -= Time.deltaTime;
            if (groupActivityCooldown <= 0)
            {
                foreach (var other in others)
                {
                    if (other == this)
                        continue;

                    // The first other RoutineAI closer than 3 units is chosen, and the loop stops
                    // there.
                    if (Vector2.Distance(aiTiny.position, other.aiTiny.position) < 3)
                    {
                        groupActivityCooldown = 20;

                        // The group gets a null tiny because the debate works only from the list
                        // given to setGroup.
                        AIGroupActivityDebate group = new AIGroupActivityDebate();
                        group.init(null);
                        group.setGroup(new List<BrainCritterTiny>() { aiTiny, other.aiTiny });

                        // Both RoutineAIs hold this same instance, so each of their updates ticks
                        // its timers.
                        jumpToNewActivity(group);
                        other.jumpToNewActivity(group);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Advances to the next index with wrap-around and engages that activity, e.g. from index 1
    /// with two activities, 2 % 2 = 0. For the nav path activity a random building is picked:
    /// integer Random.Range excludes its upper bound, and with no buildings it returns 0, which the
    /// bounds check rejects, so no target is set.
    /// </summary>
    void engageNextActivity()
    {
        currentActivity = ++currentActivity % activitySequence.Count;
        // setTarget runs after engageActivity, so the path and targetReached it sets are what the
        // first update sees.
        activitySequence[currentActivity].engageActivity();

        if (activitySequence[currentActivity] is AIActivityFollowNavPath)
        {
            int targetIdx = UnityEngine.Random.Range(0, buildings.Count);
            if (targetIdx >= 0 && targetIdx < buildings.Count)
            {
                ((AIActivityFollowNavPath)activitySequence[currentActivity]).setTarget(buildings[targetIdx].transform.position);
            }
        }
    }

    /// <summary>
    /// Inserts the activity right after the current one so engageNextActivity lands on it;
    /// activities already in the list keep their order.
    /// </summary>
    public void jumpToNewActivity(AIActivity newActivity)
    {
        activitySequence.Insert(currentActivity + 1, newActivity);
        engageNextActivity();
    }
}

/// <summary>
/// Base of every activity: init stores the critter, engageActivity clears Finished, endActivity
/// sets it, and the owner polls Finished after each udpateActivity.
/// </summary>
public class AIActivity
{
    public BrainCritterTiny aiTiny;

    bool _activityEnded;
    public bool Finished { get { return _activityEnded; } }

    public virtual void init(BrainCritterTiny tiny)
    {
        aiTiny = tiny;
    }

    public virtual void engageActivity()
    {
        _activityEnded = false;
    }

    public virtual void udpateActivity() { }

    protected virtual void endActivity()
    {
        _activityEnded = true;
    }

    public virtual void DrawDebug() { }
}

/// <summary>
/// Puts the critter into its MastaDummyAI controller state and ends after a random 2 to 4 seconds.
/// </summary>
public class AIActivityChill : AIActivity
{
    float idleTimer;
    public override void engageActivity()
    {
        base.engageActivity();

        KappaController controller = aiTiny.GetConcreteCapacityOfType<KappaController>();
        MastaDummyAI dummyAI = controller.GetStateOfType<MastaDummyAI>();
        controller.SetState(dummyAI);

        idleTimer = UnityEngine.Random.Range(2f, 4f);
    }

    public override void udpateActivity()
    {
        base.udpateActivity();

        idleTimer -= Time.deltaTime;
        if (idleTimer <= 0)
        {
            endActivity();
        }

    }
}

/// <summary>
/// Walks the critter node by node along a path from the nav graph. It uses MastaGoToAI toward
/// ordinary nodes and MastaClimbLadderToTargetAI between two ladder nodes. Each move's completion
/// callback sets targetReached, and the following update then issues the next move.
/// </summary>
public class AIActivityFollowNavPath : AIActivity
{
    ConstructionNavGraph navGraph;
    List<ConstructionNavNode> path;

    //For debugging purposes
    List<ConstructionNavNode> exploredNodes;

    /// <summary>
    /// A scene object created in init and moved to each walking waypoint, since MastaGoToAI is
    /// given a Transform to head for.
    /// </summary>
    Transform followTarget;

    /// <summary>
    /// Set by setTarget and by each move's callback; while it is true, the next update issues the
    /// move for currentPathNode.
    /// </summary>
    bool targetReached;
    int currentPathNode;

    /// <summary>
    /// Stuck detection: every stuckCheckFreq seconds, the distance moved since the last check is
    /// compared against 0.2 units.
    /// </summary>
    float stuckTimer;
    float stuckCheckFreq = 1;

    float traveledDistanceSinceLastStuckCheck;
    Vector2 prevPos;

    public override void init(BrainCritterTiny tiny)
    {
        base.init(tiny);
        navGraph = TiniesConstructionManager.instance.getNavGraph();
        path = new List<ConstructionNavNode>();
        exploredNodes = new List<ConstructionNavNode>();
        followTarget = new GameObject("AIRoutineTarget").transform;

        // Reseeds Unity's shared random generator from the GameObject's hash code, which affects
        // every later UnityEngine.Random call as well.
        UnityEngine.Random.InitState(tiny.gameObject.GetHashCode());
    }

    public override void engageActivity()
    {
        base.engageActivity();

        stuckTimer = stuckCheckFreq;
        traveledDistanceSinceLastStuckCheck = 0;
        prevPos = aiTiny.position;
    }

    public override void udpateActivity()
    {
        base.udpateActivity();
        
        KappaController controller = aiTiny.GetConcreteCapacityOfType<KappaController>();
        MastaGoToAI goTo = controller.GetStateOfType<MastaGoToAI>();
        MastaClimbLadderToTargetAI climbLadder = controller.GetStateOfType<MastaClimbLadderToTargetAI>();
        // Assigned on every update, so the ladder state always points at the same target transform
        // as the walk.
        climbLadder.target = followTarget;

        if (targetReached)
        {
            // currentPathNode is incremented after each move is issued, so reaching path.Count
            // means the move for the last node has completed.
            if (currentPathNode >= path.Count)
            {
                endActivity();
                return;
            }
            else
            {
                targetReached = false;

                // A climb needs a next node, so the final node is always reached by walking or by
                // an earlier climb.
                if (currentPathNode < path.Count - 1 && path[currentPathNode].ContainsItemOfType(NodeItemType.Ladder) && path[currentPathNode + 1].ContainsItemOfType(NodeItemType.Ladder))
                {
                    var topNode = navGraph.GetTopNode(path[currentPathNode], path[currentPathNode + 1]);
                    // When the next node is the top one, the climb target is 2 units above it;
                    // going down, the target is the node itself.
                    if(path[currentPathNode+1] == topNode)
                    {
                        climbLadder.SetLadderToClimb(null, path[currentPathNode + 1].position + Vector2.up * 2, () => targetReached = true);
                    }
                    else
                        climbLadder.SetLadderToClimb(null, path[currentPathNode + 1].position, () => targetReached = true);
                    controller.SetState(climbLadder);
                }
                else
                {
                    followTarget.position = path[currentPathNode].position;
                    goTo.SetDestination(followTarget, 1, () => targetReached = true);
                    controller.SetState(goTo);
                }

                // After a climb, the index points at the node just climbed to, so the next step
                // issues a move to that same node before going on.
                currentPathNode++;
            }
        }


        // Example: moving only 0.15 units during one second triggers a forced jump toward the
        // current node's x and ends the activity, so the owner goes on to its next activity.
        traveledDistanceSinceLastStuckCheck += Vector2.Distance(aiTiny.position, prevPos);
        stuckTimer -= Time.deltaTime;
        if (stuckTimer <= 0)
        {
            if (traveledDistanceSinceLastStuckCheck < 0.2f)
            {
                // Min keeps the index inside the path once currentPathNode has passed the last
                // node.
                aiTiny.GetCapacityOfType<KappaToJump>().ForceJump(path[Mathf.Min(currentPathNode, path.Count - 1)].position.x - aiTiny.position.x);
                endActivity();
            }
            else
            {
                stuckTimer = stuckCheckFreq;
                traveledDistanceSinceLastStuckCheck = 0;
            }
        }

        prevPos = aiTiny.position;
    }

    /// <summary>
    /// Rebuilds the path from the critter's position to target. If no path is found the activity
    /// ends at once; otherwise targetReached is set so the next update issues the move to node 0.
    /// </summary>
    public void setTarget(Vector2 target)
    {
        Vector2 currentPosition = aiTiny.position;
        Vector2 targetPosition = target;

        path.Clear();
        exploredNodes.Clear();
        if (!navGraph.FindPathToPosition(currentPosition, targetPosition, path, exploredNodes))
            endActivity();
        else
        {
            targetReached = true;
            currentPathNode = 0;
        }
    }

}

/// <summary>
/// Adds the list of critters taking part; setGroup copies the given list, so later changes to the
/// caller's list do not reach it.
/// </summary>
public class AIGroupActivity : AIActivity
{
    protected List<BrainCritterTiny> engagedTinies = new List<BrainCritterTiny>();

    public virtual void setGroup(List<BrainCritterTiny> tinies)
    {
        engagedTinies.Clear();
        engagedTinies.AddRange(tinies);
    }
}

/// <summary>
/// Makes its critters take turns showing a random bubble from the templates for a random 5 to 10
/// seconds, keeping every member in its dummy controller state meanwhile.
/// </summary>
public class AIGroupActivityDebate : AIGroupActivity
{
    List<PhylaBubble> phylaTemplates = new List<PhylaBubble>();

    float debateDuration;
    int currentTalker;
    float nextTalkerTimer;

    public override void init(BrainCritterTiny tiny)
    {
        base.init(tiny);

        PhylaBubble newPhyla = new PhylaBubble() { bubble = "anger", content = "exclamation" };
        phylaTemplates.Add(newPhyla);
        newPhyla = new PhylaBubble() { bubble = "anger", content = "strawberry" };
        phylaTemplates.Add(newPhyla);
        newPhyla = new PhylaBubble() { bubble = "anger", content = "umbrella" };
        phylaTemplates.Add(newPhyla);
        newPhyla = new PhylaBubble() { bubble = "exclamation", content = "strawberry" };
        phylaTemplates.Add(newPhyla);
        newPhyla = new PhylaBubble() { bubble = "exclamation", content = "exclamation" };
        phylaTemplates.Add(newPhyla);
        newPhyla = new PhylaBubble() { bubble = "exclamation", content = "umbrella" };
        phylaTemplates.Add(newPhyla);
    }

    public override void engageActivity()
    {
        base.engageActivity();

        foreach (var tiny in engagedTinies)
        {
            KappaController controller = tiny.GetConcreteCapacityOfType<KappaController>();
            MastaDummyAI dummyAI = controller.GetStateOfType<MastaDummyAI>();
            controller.SetState(dummyAI);
        }

        debateDuration = UnityEngine.Random.Range(5f, 10f);
        // -1 means nobody has talked yet, so advanceDebate starts with the first critter and has
        // no previous talker to silence.
        currentTalker = -1;
        advanceDebate();
    }

    public override void udpateActivity()
    {
        debateDuration -= Time.deltaTime;

        if (debateDuration <= 0)
        {
            endActivity();
        }
        else
        {
            nextTalkerTimer -= Time.deltaTime;
            if (nextTalkerTimer <= 0)
            {
                advanceDebate();
            }
        }

    }

    /// <summary>
    /// Clears the talking flag on every member, since the last talker would otherwise keep it set.
    /// </summary>
    protected override void endActivity()
    {
        base.endActivity();

        foreach (var tiny in engagedTinies)
        {
            tiny.Appearance.SetBool("override_talking", false);
        }
    }

    void advanceDebate()
    {
        if(currentTalker > -1)
        {
            engagedTinies[currentTalker].Appearance.SetBool("override_talking", false);
        }
        // Round-robin: with two critters the talker goes -1, 0, 1, 0 and so on.
        currentTalker = ++currentTalker % engagedTinies.Count;
        BrainCritterTiny tiny = engagedTinies[currentTalker];
        int idx = UnityEngine.Random.Range(0, phylaTemplates.Count - 1);
        PhylaBubble newPhyla = phylaTemplates[idx];
        float newPhylaDuration = 1;

        tiny.GetConcreteCapacityOfType<KappaToExpress>().Express(newPhyla.Clone(), newPhylaDuration);
        tiny.Appearance.SetBool("override_talking", true);
        // The bubble lasts 1 second and the next turn comes after 0.5 to 3 seconds, so a turn can
        // cut in before the bubble ends or leave a pause after it.
        nextTalkerTimer = UnityEngine.Random.Range(0.5f, newPhylaDuration + 2f);
    }
}
