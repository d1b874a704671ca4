/*
 * Keeps this component only when the game config asks to Kill lost members; otherwise build
 * destroys its GameObject. On each opted-in update it checks every team member against the
 * selected brain. A member that can get lost and is at least maxDistanceFromSelected away gets a
 * death timer and is made unselectable. Coming back into range, leaving the team, or no longer
 * being able to get lost removes the timer and makes the member selectable again. Timers count
 * down by deltaTime scaled by the Chronos time scale, and a member whose timer reaches zero is
 * killed. Loss, reunion and death events go out to listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalteLix.Chronos;
using DalteLix.Factory;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;

public class LostTiniesKiller : TiniesObjectUpdateOptIn, IChronide
{
    public event Action<BrainBase, float> onTeamMemberLoss;
    public event Action<BrainBase> onTeamMemberReunion;
    public event Action<BrainBase> onTeamMemberDeath;

    [SerializeField, Min(0)]
    private float maxDistanceFromSelected = 60f;
    [SerializeField, Eval("maxDistanceFromSelected", "{}^2")]
    private float maxSqrDistanceFromSelected = 60 * 60;
    [SerializeField, Min(0)]
    private float timeBeforeDeathWhenLost = 10f;

    private BrainSelector selectedGetter;
    private Dictionary<BrainBase, float> deathTimers;
    /// <summary>
    /// This second dictionary is the target that UpdateDeathTimers rebuilds each frame before
    /// swapping the two. That way deathTimers is never changed while it is being enumerated, and no
    /// new dictionary is allocated.
    /// </summary>
    private Dictionary<BrainBase, float> deathTimersCopy;
    /// <summary>
    /// Chronos sets this through IChronide, and it stays at 1 until it does.
    /// </summary>
    private float timeScale = 1;

    #region absolutio

    protected override void build()
    {
        base.build();

        if (Game.config.lostTiniesTreatment != GameConfiguration.LostTiniesTreatment.Kill)
        {
            // The return skips the rest of build, so the selector and dictionaries are never
            // created on a destroyed instance.
            DestroyImmediate(gameObject);
            return;
        }

        selectedGetter = new BrainSelector() { selector = BrainSelector.SelectorType.Selected };
        deathTimers = new Dictionary<BrainBase, float>();
        deathTimersCopy = new Dictionary<BrainBase, float>();
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();
        SetActive(true);

        Chronos.instance.Subscribe(this);
        TinyTeam.instance.teamMemberRemoved += OnTeamMemberRemoved;
    }

    protected override void onDestroy()
    {
        base.onDestroy();

        Chronos.instance.Unsubscribe(this);
        TinyTeam.instance.teamMemberRemoved -= OnTeamMemberRemoved;
    }

    #endregion absolutio

    #region evteheandlero

    private void OnTeamMemberRemoved(BrainCritterTiny member)
    {
        if (KnownAsLost(member))
        {
            OnTeamMemberReunion(member);
        }
    }


    public void SetActive(bool value)
    {
        // If the component is already in the requested state this does nothing, so ResetAll runs
        // only on a real switch to inactive.
        if (value == IsOptInUpdate)
        {
            return;
        }

        if (value)
        {
            optin_update();
        }
        else
        {
            optout_update();
        }

        // Deactivating reunites every tracked member, so no one is left unselectable or with a
        // timer running once tracking stops.
        if (!value)
        {
            ResetAll();
        }
    }

    private void ResetAll()
    {
        if (deathTimers.Count == 0)
        {
            return;
        }

        // The keys are copied with ToArray because OnTeamMemberReunion removes entries from
        // deathTimers during the loop.
        foreach (var deathedBrain in deathTimers.Keys.ToArray())
        {
            OnTeamMemberReunion(deathedBrain);
        }
    }

    void IChronide.SetTimeScale(float value, float variationRate)
    {
        this.timeScale = value;
    }

    #endregion

    protected override void optiUpdate()
    {
        base.optiUpdate();
        CheckForTooFarAwayMembers();
        UpdateDeathTimers();
    }

    private void CheckForTooFarAwayMembers()
    {
        foreach (BrainBase member in TinyTeam.instance)
        {
            // The cases are: a member that cannot get lost has its timer dropped, a far member
            // gets a timer only once, and a member back in range has its timer dropped.
            if (!CanGetLost(member))
            {
                if (KnownAsLost(member))
                {
                    OnTeamMemberReunion(member);
                }
            }
            else if (IsTooFarAwayFromSelected(member))
            {
                if (!KnownAsLost(member))
                {
                    OnTeamMemberLoss(member);
                }
            }
            else if (KnownAsLost(member))
            {
                OnTeamMemberReunion(member);
            }
        }
    }

    private bool CanGetLost(BrainBase brain)
    {
        var selected = selectedGetter.Get();
        // Returns false when the selected brain has no circus proxy, so every other living member
        // can get lost.
        bool InSelectedCircus() { return selected.GetConcreteCapacityOfType<KappaCircusProxy>()?.Contains(brain) ?? false; }
        // A brain with no KappaToDie capacity yields null, and null != true counts it as alive.
        bool IsAlive() { return brain.GetConcreteCapacityOfType<KappaToDie>()?.IsDead() != true; }

        return selected != null
            && brain != selected
            && !InSelectedCircus()
            && IsAlive();
    }

    /// <summary>
    /// This is called only after CanGetLost has confirmed that a selected brain exists.
    /// </summary>
    private bool IsTooFarAwayFromSelected(BrainBase brain)
        => (selectedGetter.Get().position - brain.position).sqrMagnitude >= maxSqrDistanceFromSelected;

    private bool KnownAsLost(BrainBase brain) => deathTimers.ContainsKey(brain);

    private void OnTeamMemberLoss(BrainBase brain)
    {
        bool lostIsLethal = GlobalGameplayFeatures.Instance.featsExplo.isUnlock(GameplayFeatureExplo.distanceDeath);

        // When distance death is locked, float.MaxValue is used, and subtracting a frame's
        // deltaTime leaves that value unchanged at float precision, so the timer never reaches
        // zero. Listeners then get -1, which LostTinyFeedback treats as "no fill".
        deathTimers.Add(brain, lostIsLethal ? timeBeforeDeathWhenLost : float.MaxValue);
        brain.SetSelectable(false);
        onTeamMemberLoss?.Invoke(brain, lostIsLethal ? timeBeforeDeathWhenLost : -1);

    }

    private void OnTeamMemberReunion(BrainBase brain)
    {
        if (deathTimers.ContainsKey(brain))
        {
            deathTimers.Remove(brain);
        }
        // Selection is re-enabled even if the brain had no timer, so calling this more than once
        // does no harm.
        brain.SetSelectable(true);
        onTeamMemberReunion?.Invoke(brain);
        
    }

    private void UpdateDeathTimers()
    {
        deathTimersCopy.Clear();
        foreach (var brainTimerPair in deathTimers)
        {
            float time = brainTimerPair.Value;
            time -= Time.deltaTime * timeScale;
            // With 0.01 s left, deltaTime 0.016 and scale 1, the time becomes -0.006. The brain is
            // killed and not copied, so it leaves the timers with a death event instead of a
            // reunion event.
            if (time <= 0)
            {
                Kill(brainTimerPair.Key);
            }
            else
            {
                deathTimersCopy.Add(brainTimerPair.Key, time);
            }
        }
        var swap = deathTimers;
        deathTimers = deathTimersCopy;
        deathTimersCopy = swap;
    }

    private void Kill(BrainBase brain)
    {
        BrainUtility.Kill(brain);
        onTeamMemberDeath?.Invoke(brain);
    }

    public override string stringify()
    {
        return base.stringify();
    }
}
