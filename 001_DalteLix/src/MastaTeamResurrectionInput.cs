/*
 * Runs a timed resurrection ritual. Entry stops movement, starts the ritual and loads its duration
 * from balancing data. When the countdown expires, every dead team member is resurrected in one
 * call if any exist and a token can be consumed; the state then returns to default. Releasing BR
 * or losing selection aborts to the default state, and exiting always stops the ritual.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalteLix.Singleton;

using UnityEngine;
using UnityEngine.InputSystem;

public class MastaTeamResurrectionInput : MachinaState
{
    private KappaToMove kappaToMove;
    private KappaToResurrectOthers kappaToResurrectOthers;
    private DataMiscellaneous parameters;
    private ResurrectionTokens resurrectionTokens;
    private float timer;

    public override void OnEnter()
    {
        base.OnEnter();

        InitAction(ref kappaToMove, false);
        InitAction(ref kappaToResurrectOthers);

        if (parameters == null)
        {
            KappaBalancing balance = null;
            InitProvider(ref balance);
            parameters = balance.GetChunkOfData<DataMiscellaneous>();
        }

        if (resurrectionTokens == null)
        {
            // Found once with a scene search and kept for later entries.
            resurrectionTokens = UnityEngine.Object.FindObjectOfType<ResurrectionTokens>();
        }

        ResetTimer();

        kappaToMove?.Stop();
        kappaToResurrectOthers?.StartRitual();
    }

    public override void OnExit()
    {
        base.OnExit();
        kappaToResurrectOthers?.StopRitual();
    }

    public override void OnDeselection()
    {
        base.OnDeselection();
        GoBackToDefaultState();
    }

    public override bool OnButtonUp(InputButtons buttonType)
    {
        if (base.OnButtonUp(buttonType))
        {
            return true;
        }

        bool isForceReturnButton = buttonType == InputButtons.BR;
        if (isForceReturnButton)
        {
            GoBackToDefaultState();
            return true;
        }

        return false;
    }

    private void GoBackToDefaultState()
    {
        SetControllerState<MastaDefaultInput>();
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);

        UpdateTimer(dt);

        // The return to default happens whether or not anyone was resurrected, so a finished
        // countdown always ends this state.
        if (TimeToResurrect())
        {
            ResurrectTeamMembersIfPossible();
            GoBackToDefaultState();
        }
    }

    private void UpdateTimer(float dt)
    {
        timer -= dt;
    }

    private bool TimeToResurrect()
    {
        return timer <= 0;
    }

    private void ResetTimer()
    {
        timer = parameters.resurrectionRitualDuration;
    }

    private void ResurrectTeamMembersIfPossible()
    {
        IEnumerable<BrainBase> deadones = GetDeadTeamMembers();
        // Any() is checked first, so a token is consumed only when someone is dead. The Where
        // query is lazy, so the team is scanned each time it is enumerated.
        if (deadones.Any() && resurrectionTokens.Consume())
        {
            kappaToResurrectOthers?.Resurrect(deadones);
        }
    }

    private IEnumerable<BrainBase> GetDeadTeamMembers()
    {
        return Singleton<TinyTeam>.instance.Where((BrainCritterTiny member) => BrainUtility.IsDead(member));
    }
}
