/// <summary>
/// Switches to MastaTeamResurrectionInput and reports the press as handled when BR is pressed and
/// the revive feature is unlocked; otherwise the press is left unhandled.
/// </summary>
public class TriggerTeamResurrectionInput : MachinaState
{
    public override bool OnButtonDown(InputButtons buttonType)
    {
        if (base.OnButtonDown(buttonType))
            return true;

        if (buttonType == InputButtons.BR && ResurrectionUnlocked())
        {
            SetControllerState<MastaTeamResurrectionInput>();
            return true;
        }
        return false;
    }

    bool ResurrectionUnlocked()
    {
        return GlobalGameplayFeatures.Instance.featsExplo.isUnlock(GameplayFeatureExplo.revive);
    }
}
