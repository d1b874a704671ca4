using UnityEngine;

/// <summary>
/// This class defines methods that must be overridden in order to properly give quest rewards of various forms.
/// </summary>
public class VillageQuestReward : OisterBase
{
    #region [Region] Methods
    /// <summary>
    /// Does nothing here; subclasses must override it to give a reward.
    /// </summary>
    public virtual void GiveReward()
    {

    }
    #endregion
}
