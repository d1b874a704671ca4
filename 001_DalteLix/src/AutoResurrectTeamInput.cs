/*
 * While its brain is selected, this state periodically scans the team for a dead member and
 * resurrects and recruits it. A countdown starts at 1.2 seconds on entry and again on selection,
 * then repeats every 0.4 seconds. Each tick handles at most one dead member, the first found in
 * team order.
 */
using UnityEngine;

public class AutoResurrectTeamInput : MachinaState
{
    private KappaToResurrectOthers kappaToResurrectOthers;
    private KappaToRecruit KappaToRecruit;
    private float cooldown = 0;
    private const float FIRST_COOLDOWN = 1.2f;
    private const float RESURRECTION_COOLDOWN = 0.4f;

    public override void OnEnter()
    {
        base.OnEnter();

        InitAction(ref kappaToResurrectOthers);
        InitAction(ref KappaToRecruit);
        cooldown = FIRST_COOLDOWN;
    }

    public override void OnSelection()
    {
        base.OnSelection();
        cooldown = FIRST_COOLDOWN;
    }

    public override void UpdateMasta(float dt)
    {
        base.UpdateMasta(dt);
        if (!brain.isSelected())
        {
            return;
        }

        cooldown -= dt;

        // The countdown resets before the search, so the next check is 0.4 s away whether or not
        // anyone was found.
        if (cooldown <= 0)
        {
            cooldown = RESURRECTION_COOLDOWN;
            BrainBase deadTeamMember = FindDeadTeamMember();
            if (deadTeamMember != null)
            {
                kappaToResurrectOthers?.Resurrect(deadTeamMember);
                KappaToRecruit?.Recruit(new BrainBase[]{deadTeamMember});
            }
        }
    }

    private BrainBase FindDeadTeamMember()
    {
        foreach (BrainBase member in DalteLix.Singleton.Singleton<TinyTeam>.instance)
        {
            KappaToDie kappaToDie = member.GetConcreteCapacityOfType<KappaToDie>();
            if(kappaToDie == null)
            {
                // A member with no death capacity is logged and skipped, and the search goes on to
                // the next member.
                Debug.LogError("member : " + member + " has no kappa to die ??", member);
                continue;
            }
            if(kappaToDie.IsDead())
            {
                return member;
            }
        }
        return null;
    }

}
