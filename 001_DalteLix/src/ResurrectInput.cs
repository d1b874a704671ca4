/*
 * Holding BR for half a second resurrects dead team members and spends one resurrection token.
 * Pressing starts the ritual and arms a countdown that UpdateMasta decreases. Releasing early,
 * finishing the countdown, or leaving the state stops the ritual.
 */
using System.Collections.Generic;
using System.Linq;

public class ResurrectInput : MachinaState
{
    KappaToResurrectOthers kappaToResurrectOthers;
    ResurrectionTokens resurrectionTokens;
    const float PRESS_DURATION = 0.5f;
    float timer;
    bool pressed;

    public override void OnEnter()
    {
        base.OnEnter();
        InitAction(ref kappaToResurrectOthers, true);

        if (resurrectionTokens == null)
            resurrectionTokens = UnityEngine.Object.FindObjectOfType<ResurrectionTokens>();

        timer = 0.0f;
        pressed = false;
    }

    public override void OnExit()
    {
        base.OnExit();
        kappaToResurrectOthers?.StopRitual();
    }

    public override bool OnButtonDown(InputButtons buttonType)
    {   
        if (base.OnButtonDown(buttonType))
            return true;

        if (buttonType == InputButtons.BR && ResurrectionUnlocked())
        {
            pressed = true;
            timer = PRESS_DURATION;
            kappaToResurrectOthers?.StartRitual();
            return true;
        }
        return false;
    }

    bool ResurrectionUnlocked()
    {
        return GlobalGameplayFeatures.Instance.featsExplo.isUnlock(GameplayFeatureExplo.revive);
    }

    public override bool OnButtonUp(InputButtons buttonType)
    {
        if (base.OnButtonUp(buttonType))
            return true;

        if (buttonType == InputButtons.BR)
        {
            pressed = false;
            kappaToResurrectOthers?.StopRitual();
            return true;
        }
        return false;
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);

        if (!pressed)
            return;

        timer -= dt;
        // At 60 frames per second, dt is about 0.0167, so the 0.5 timer reaches zero on the 30th
        // frame.
        if (timer <= 0.0f)
        {
            pressed = false;
            ResurrectTeamMembersIfPossible();
        }
    }

    void ResurrectTeamMembersIfPossible()
    {
        var deadTeamMembers = GetDeadTeamMembers();
        // The && short-circuits, so a token is consumed only when someone is dead, and StopRitual
        // runs after either outcome.
        if (deadTeamMembers.Any() && resurrectionTokens.Consume())
        {
            kappaToResurrectOthers?.Resurrect(deadTeamMembers);
        }
        kappaToResurrectOthers?.StopRitual();
    }

    IEnumerable<BrainBase> GetDeadTeamMembers()
    {
        // The Where query is deferred, so Any and Resurrect each enumerate the team again.
        return DalteLix.Singleton.Singleton<TinyTeam>.instance.Where(member => BrainUtility.IsDead(member));
    }
}
