/*
 * Play activities use the same setup and show-manager registration as help activities, reporting
 * to the playable list. On success they also activate and play every assigned victory particle
 * system.
 */
using UnityEngine;

public abstract class CareActivityPlay : CareActivityAnimated
{
    [Header("Playable Common")]

    [Tooltip("VFX qui seront lanc� lors de la victoire de cette activit�")]
    [SerializeField]
    protected ParticleSystem[] victoryVfxs;

    protected override void setupInternalEarly()
    {
        if (!HardLock)
        {
            base.setupInternalEarly();

            activityType = "Play_";

            TinyFacebook.sub<CareActivityPlay>(this);
        }
    }

    public override bool InitializeObject()
    {
        // An event-managed activity skips initialization and is never reported to the show manager
        // from here.
        if (IsManagedbyCareEvent)
        {
            return false;
        }

        bool success = base.InitializeObject();

        CareActivitiesShowManager.Instance.SubscribePlayable(this, success);

        return success;
    }

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();

        LaunchVictoryFX();
    }

    protected void LaunchVictoryFX()
    {
        // Each effect's GameObject is activated before Play, so an effect left disabled in the
        // scene still shows.
        foreach(var vfx in victoryVfxs)
        {
            vfx?.gameObject.SetActive(true);
            vfx?.Play(); 
        }
    }

    ///////////////
    /// Debug
    ///////////////
    protected override string getStamp()
    {
        return "[CareActivity Play] ";
    }
}
