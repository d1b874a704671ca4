/*
 * A collectible fly that hovers around its home point. When a dirty tiny comes within
 * distanceFromFly, it follows that tiny's firefly pivot until the tiny is clean. Each update first
 * refreshes the follow target. It then either moves straight toward an override position fed from
 * outside, or eases an intermediate point toward the target and adds a sine/cosine wobble on top.
 * Being eaten records the unlock in the save blob and dematerializes the fly; an unlocked fly does
 * not materialize again.
 */
using System;

using UnityEngine;
using fwp.save;

public class OisterFly : OisterFindable,iTiniesSavable
,iTiniesFacebook
{
    /// <summary>
    /// Casts the base save blob; the result is null if the blob is absent or of another type.
    /// </summary>
    private TaveUnlockable save
    {
        get { return SaveBlob as TaveUnlockable; }
    }
    public override iTinyBlob createBlob()
    {
        // note: blob type is bool
        return new TaveUnlockable(this);
    }

    [SerializeField]
    [ReadOnly]
    private Transform targetTransform;

    [SerializeField]
    [ReadOnly]
    private Vector2 targetOverride;

    /// <summary>
    /// When true, tinies already followed by a fly are not candidates.
    /// </summary>
    public bool tinyIsFollowedByASingleFlyOnly = true;

    private float currentSpeed;
    public float maxSpeed = 2f;
    public float distanceFromFly;
    public float accelarationRate = 4f;
    [Range(1f, 5f)]
    public float verticalSpeed;
    [Range(1f, 5f)]
    public float horizontalSpeed;
    [Range(0f, 1f)]
    public float verticalAmplitude;
    [Range(0f, 1f)]
    public float horizontalAmplitude;
    [ReadOnly]
    public Vector2 flyInitialPosition;
    /// <summary>
    /// Captures the home position and a random phase offset of 0 to 100 seconds, so flies placed
    /// together wobble out of sync. The intermediate point starts on the fly itself.
    /// </summary>
    protected override void setupInternal()
    {
        base.setupInternal();
        flyInitialPosition = transform.position;
        timeOffset = UnityEngine.Random.Range(0f, 100f);
        intermediatePoint = transform.position;
    }

    protected override bool mustBeMaterialized()
    {
        // An already eaten fly stays dematerialized whatever the base rules say.
        if (save != null && save.IsUnlock) return false;
        return base.mustBeMaterialized();
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();
        cancelOverride();
        // A fly that goes away leaves its tiny to the other flies.
        if (targetTransform != null)
        {
            stopFollowingDirty();
        }
    }

    public void beEaten()
    {
        // The unlock is recorded before dematerializing, so mustBeMaterialized keeps the fly gone
        // afterwards.
        save.Set(true);
        dematerialize();
    }

    /// <summary>
    /// Speed ramps up by accelarationRate per second until it reaches maxSpeed, and resets to 0
    /// once the point sits on its target, so each new target starts slow. With rate 4 and max 2,
    /// full speed takes 0.5 s. The visual flips when the target lies to the left.
    /// </summary>
    private void updateIntermediatePoint()
    {
        Vector2 newTarget = getTargetPosition();

        if (currentSpeed < maxSpeed)
        {
            currentSpeed = Mathf.MoveTowards(currentSpeed, maxSpeed, accelarationRate * Time.deltaTime);
        }

        this.intermediatePoint = Vector2.MoveTowards(this.intermediatePoint, newTarget, currentSpeed * Time.deltaTime);

        if (Vector2.Distance(this.intermediatePoint, newTarget) == 0) currentSpeed = 0;
        bool flip = (newTarget.x - this.intermediatePoint.x) < 0;
        Appearance.FlipVisual(flip);
        Debug.DrawLine(this.intermediatePoint,newTarget);
    }

    /// <summary>
    /// Offsets the intermediate point by up to verticalAmplitude on y (sine) and
    /// horizontalAmplitude on x (cosine). Each period is 2π divided by its speed; for example,
    /// verticalSpeed 2 gives a vertical cycle of about 3.14 s.
    /// </summary>
    private Vector2 updateOscillation()
    {
        Vector2 result = this.intermediatePoint;
        result.y += verticalAmplitude * Mathf.Sin(verticalSpeed * (Time.time + timeOffset));
        result.x += horizontalAmplitude * Mathf.Cos(horizontalSpeed * (Time.time + timeOffset));
        return result;
    }
    private float timeOffset;
    private Vector3 intermediatePoint;

    /// <summary>
    /// Scans every tiny in the team. A candidate must be dirty, must not already be followed when
    /// the single-fly rule is on, and must be within distanceFromFly. The nearest one wins; because
    /// of &lt;=, a tie goes to the later tiny. Returns null when none qualify.
    /// </summary>
    private BrainCritterTiny getNearestDirtyTiny()
    {
        float nearestDistance = float.PositiveInfinity;
        BrainCritterTiny nearest = null;
        foreach (BrainCritterTiny tiny in DalteLix.Singleton.Singleton<TinyTeam>.instance)
        {
            KappaDirtyMelasse dirtyMelasse = tiny.GetConcreteCapacityOfType<KappaDirtyMelasse>();
            bool isCandidate;
            if (tinyIsFollowedByASingleFlyOnly)
                isCandidate = dirtyMelasse.IsDirty() && ! tiny.GetConcreteCapacityOfType<KappaToBeFollowByFly>().IsFollowByFly();
            else
                isCandidate = dirtyMelasse.IsDirty();
            if (isCandidate)
            {
                float distanceFromDirtyTiny = Vector2.Distance(transform.position, tiny.position);
                if (distanceFromDirtyTiny <= distanceFromFly && distanceFromDirtyTiny <= nearestDistance)
                {
                    nearestDistance = distanceFromDirtyTiny;
                    nearest = tiny;
                }
            }
        }
        return nearest;
    }
    /// <summary>
    /// A zero vector means no override, so the world origin itself cannot serve as an override
    /// target.
    /// </summary>
    bool isTargetOverride()
    {
        return targetOverride.sqrMagnitude != 0;
    }
    
    /// <summary>
    /// Priority order: the override, then the followed tiny's pivot, then the home point.
    /// </summary>
    Vector2 getTargetPosition()
    {
        if (targetOverride.sqrMagnitude > 0)
        {
            return targetOverride;
        }
        else if(targetTransform != null)
        {
            return targetTransform.position;
        }
        return flyInitialPosition;
    }
    
    protected override void oisterUpdate()
    {
        base.oisterUpdate();

        searchDirtyTiny();

        // Override movement goes straight at maxSpeed with no acceleration or wobble, and it does
        // not move intermediatePoint. After cancelOverride, the wobble path resumes from where
        // that point was left.
        if (isTargetOverride())
        {
            // note : override cartesien peut être utile pour l'editor
            Vector2 target = getTargetPosition();
            this.transform.position = Vector2.MoveTowards(this.transform.position, target, maxSpeed * Time.deltaTime);
        }
        else
        {
            updateIntermediatePoint();
            Vector2 newPos = updateOscillation();
            transform.position = newPos;
        }
        
        
    }


    /// <summary>
    /// Capacities of the tiny being followed. They are set together with targetTransform and
    /// cleared by stopFollowingDirty.
    /// </summary>
    KappaDirtyMelasse _dirtyMelasse;
    KappaToBeFollowByFly _dirtyFollow;
    private void searchDirtyTiny()
    {
        // note2: aucun tiny dirty, stop de suivie
        if (targetTransform != null && !_dirtyMelasse.IsDirty())
        {
            stopFollowingDirty();
        }
        //note : gestion du suivie comportement override : stop here
        if (targetOverride.sqrMagnitude != 0)
        {
            return;
        }

        // note2: recherche aucun target precs
        if (targetTransform == null)
        {
            // The chosen tiny is marked as followed before its pivot is stored. That mark is what
            // excludes it for other flies under the single-fly rule.
            BrainCritterTiny chosen = getNearestDirtyTiny();
            if(chosen != null)
            {
                _dirtyMelasse = chosen.GetConcreteCapacityOfType<KappaDirtyMelasse>();
                _dirtyFollow = chosen.GetConcreteCapacityOfType<KappaToBeFollowByFly>();
                _dirtyFollow.Followed();
                this.targetTransform = chosen.GetConcreteCapacityOfType<KappaVisualInfo>().fireflyPivot;
            }
        }
        // note2: targetTransform is stick to this transform, no need to refresh
    }

    /// <summary>
    /// Precondition: a tiny is being followed, because _dirtyFollow is used directly. Callers check
    /// targetTransform first.
    /// </summary>
    private void stopFollowingDirty()
    {
        _dirtyFollow.UnFollowed();
        _dirtyFollow = null;
        _dirtyMelasse = null;
        targetTransform = null;
    }

    /// <summary>
    /// An override releases any followed tiny so that other flies can take it. cancelOverride sets
    /// the override back to zero to resume normal behaviour.
    /// </summary>
    public void feedOverridePosition(Vector2 newTarget)
    {
        targetOverride = newTarget;
        if (targetTransform != null)
        {
            stopFollowingDirty();
        }
    }
    public void cancelOverride()
    {
        this.targetOverride.x = this.targetOverride.y = 0f;
    }

    /// <summary>
    /// Draws a red line to the smoothed point, a translucent sphere for the detection radius and a
    /// green square at home.
    /// </summary>
    protected override void drawGizSelec()
    {
        base.drawGizSelec();
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, intermediatePoint);
        Gizmos.color = new Color(210f / 255f, 63f / 255f, 63f / 255f, 0.2f);
        Gizmos.DrawSphere(transform.position, distanceFromFly);
        Gizmos.color = Color.green;
        Gizmos.DrawCube(flyInitialPosition, new Vector2( 1, 1));
    }

}
