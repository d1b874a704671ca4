/*
 * Controls a firefly swarm in two modes, switched by staticTimer. A value of -1 means the swarm is
 * not controlled and each firefly follows a team member. From 0 the timer counts idle time while
 * the player steers the swarm's offset from the lucolier's pivot. After staticRadarTime of no
 * stick input, the fireflies nearest the three closest torches are sent to them. Stick input then
 * regroups the swarm into formation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using DalteLix.Singleton;
using DalteLix.Factory;
using DalteLix.Newton;

public class KappaToRadar : KappaBase, ISelectableButton, ISelectableJoy, ISelectable, iTiniesFacebook, fwp.industries.facebook.IFacebook
{
    public float swarmSpeed = 5.0f;

    private BrainSwarm swarm;
    private ReadOnlyCollection<OisterFireflyTorch> burnables;
    private Vector2 movement;

    private Vector2 swarmTargetPosition;

    /// <summary>
    /// -1 means not controlled; 0 to 2 is idle time in seconds; above 2 is radar mode.
    /// </summary>
    private float staticTimer;
    private const float staticRadarTime = 2.0f;
    private Vector2 lastPositionSwarm;

    public bool IsSelectable()
    {
        return true;
    }

    public override void LateInit()
    {
        base.LateInit();
        swarm = brain as BrainSwarm;
    }

    public void onSelected()
    {
        staticTimer = 0.0f;
        // Resetting the offset brings the swarm back over the lucolier's pivot.
        swarmTargetPosition = Vector2.zero;
        setSwarmFormation();
    }

    public void onUnselected()
    {
        staticTimer = -1.0f;
        swarmTargetPosition = Vector2.zero;
        setSwarmFollowTinies();
    }

    public bool onButton(InputButtons type, bool status)
    {
        if (type == InputButtons.PAD_WEST && !status)
        {
            // Hands control back to the lucolier that owns this swarm.
            TinySelector.instance.setControllableSelection(swarm.lucolier);
            return true;
        }
        return false;
    }

    public void setSwarmFormation()
    {
        foreach (KappaToFollowPoint f in swarm.fireflies)
        {
            f.setEssaim(swarm.transform, swarmSpeed);
        }
        swarm.resetLocalLight();
        // Restarts the idle count so radar assignment happens again only after 2 s without input.
        staticTimer = 0.0f;
    }

    private System.Collections.Generic.List<BrainCritterTiny> getTinies(bool circus)
    {
        System.Collections.Generic.List<BrainCritterTiny> ret = new System.Collections.Generic.List<BrainCritterTiny>();

        if (circus)
        {
            KappaCircusProxy circusProxy = brain.GetConcreteCapacityOfType<KappaCircusProxy>();
            foreach (CircusMember m in circusProxy.GetMembers())
            {
                ret.Add(m.brain as BrainCritterTiny);
            }
        }
        else
        {
            foreach (BrainCritterTiny b in TinyTeam.instance)
            {
                ret.Add(b);
            }
        }
        return ret;
    }

    public void setSwarmFollowTinies()
    {
        staticTimer = -1.0f;
        System.Collections.Generic.List<BrainCritterTiny> tinies = getTinies(false);
        // Firefly 0 always follows the lucolier, and the rest follow team members in order,
        // skipping the lucolier. For a team [A, L, B] with three fireflies: f0 → L, f1 → A, then
        // tinies[1] is L so j moves on and f2 → B.
        swarm.fireflies[0].setFollowTiny(swarm.lucolier);
        int j = 0;
        for (int i = 1; i < swarm.fireflies.Count; i++)
        {
            if (tinies[j] == swarm.lucolier)
            {
                j++;
            }
            swarm.fireflies[i].setFollowTiny(tinies[j]);
            j++;
        }
        swarm.killLight();
    }

    public void onJoyLeft(Vector2 value)
    {
        movement = value;
        // Input counts only while the swarm is controlled; any nonzero stick value regroups a
        // swarm in radar mode and restarts the idle timer.
        if (value.sqrMagnitude != 0.0f && isEssaimControlled())
        {
            if (isRadarMode())
            {
                setSwarmFormation();
            }
            staticTimer = 0.0f;
        }
    }

    public void onJoyRight(Vector2 value)
    {
    }

    private bool isEssaimControlled()
    {
        return staticTimer > -1.0f;
    }

    private bool isRadarMode()
    {
        return staticTimer > staticRadarTime;
    }

    public override void updateKappa(float dt)
    {
        base.updateKappa(dt);
        // Counting stops once the timer passes 2, so assignToBurnables runs once per idle period.
        if (isEssaimControlled() && staticTimer < staticRadarTime)
        {
            staticTimer += Time.deltaTime;
            if (staticTimer > staticRadarTime)
            {
                assignToBurnables();
            }
        }
        // The offset grows by swarmSpeed units per second of stick deflection and is kept after
        // the stick is released.
        if (movement.sqrMagnitude != 0.0f)
        {
            float t = Time.deltaTime;
            Vector2 mvmt = movement * swarmSpeed * t;
            swarmTargetPosition += mvmt;
        }
        // Follows the target at up to 30 units/s instead of jumping to it.
        brain.position = Vector2.MoveTowards(brain.position,
            (Vector2)swarm.lucolierPivot.position + swarmTargetPosition, Time.deltaTime * 30.0f);
    }

    private void assignToBurnables()
    {
        burnables = TinyFacebook.getGroup<OisterFireflyTorch>();
        if (burnables == null)
        {
            Debug.Log("No burnables objects");
            return;
        }

        // Picks the three torches nearest this object, nearest first.
        var maxBurnables = burnables.OrderBy(burnable =>
                Vector2.Distance(burnable.transform.position, this.transform.position))
            .Take(3);

        float minDist = Mathf.Infinity;
        float dist = 0.0f;
        KappaToFollowPoint kf = null;
        System.Collections.Generic.List<KappaToFollowPoint> kappasAvailable =
            new System.Collections.Generic.List<KappaToFollowPoint>();
        foreach (KappaToFollowPoint k in swarm.fireflies)
        {
            kappasAvailable.Add(k);
        }

        // Greedy matching: each torch, nearest first, takes the closest firefly still free.
        // Fireflies left over keep their current behaviour.
        foreach (OisterFireflyTorch burnable in maxBurnables)
        {
            minDist = Mathf.Infinity;
            kf = null;
            foreach (KappaToFollowPoint k in kappasAvailable)
            {
                dist = Vector2.Distance(burnable.transform.position, k.transform.position);
                if (dist < minDist)
                {
                    minDist = dist;
                    kf = k;
                }
            }

            if (kf != null)
            {
                kf.setFollowTorch(burnable, swarm.transform);
                kappasAvailable.Remove(kf);
            }
        }
    }
}
