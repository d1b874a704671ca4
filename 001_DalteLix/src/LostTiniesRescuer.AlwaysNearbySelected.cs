/*
 * Keeps this component only when the game config asks to Rescue lost members, and starts its
 * update in setupInternal. On each update, team members that are not the selected brain, not
 * already in its circus, not dead, and at least maxDistanceFromSelected away are recruited back by
 * the selected brain's KappaToRecruit. Each far member is recruited in its own call, in the order
 * the team enumerates them.
 */
using System;
using System.Linq;
using DalteLix.Chronos;
using DalteLix.Factory;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;

/// <summary>
/// Pulls far-away members back into the selected member's group instead of killing them; it only
/// exists when the config says Rescue.
/// </summary>
public class LostTiniesRescuer : TiniesObjectUpdateOptIn
{
    [SerializeField, Min(0)]
    private float maxDistanceFromSelected = 60f;
    [SerializeField, Eval("maxDistanceFromSelected", "{}^2")]
    private float maxSqrDistanceFromSelected = 60 * 60;

    private BrainSelector selectedGetter;



    #region absolutio

    protected override void build()
    {
        base.build();

        if (Game.config.lostTiniesTreatment != GameConfiguration.LostTiniesTreatment.Rescue)
        {
            DestroyImmediate(gameObject);
            return;
        }
        
        selectedGetter = new BrainSelector() { selector = BrainSelector.SelectorType.Selected };
    }

    protected override void setupInternal()
    {
        base.setupInternal();

        SetActive(true);
    }

    public void SetActive(bool value)
    {
        // If the component is already in the requested state, this does nothing.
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
    }

    #endregion absolutio


    protected override void optiUpdate()
    {
        base.optiUpdate();
        RescueTooFarAwayMember();
    }

    private void RescueTooFarAwayMember()
    {
        foreach (BrainBase member in TinyTeam.instance)
        {
            if (IsValid(member) && IsTooFarAwayFromSelected(member))
            {
                Rescue(member);
            }
        }
    }

    private bool IsValid(BrainBase brain)
    {
        BrainBase selected = selectedGetter.Get();
        return selected != null
            && brain != selected
            && selected.GetConcreteCapacityOfType<KappaCircusProxy>()?.Contains(brain) == false
            && brain.GetConcreteCapacityOfType<KappaToDie>()?.IsDead() != true;
    }

    private bool IsTooFarAwayFromSelected(BrainBase brain)
        => (selectedGetter.Get().position - brain.position).sqrMagnitude >= maxSqrDistanceFromSelected;

    private void Rescue(BrainBase member)
    {
        selectedGetter.Get().GetConcreteCapacityOfType<KappaToRecruit>().Recruit(new BrainBase[] { member }, true);
    }
}
