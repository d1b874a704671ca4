/*
 * Static helpers that drive a brain's life and flags through its controller and capacities. Kill
 * and Resurrect switch the controller to the death or revive state, and Resurrect also makes the
 * brain playable again. SetPlayable toggles selection, recruitment and checker activity, then
 * publishes a BrainPlayableStatusUpdateEvent. UpgradeIfPossible runs an upgrade for each unlocked
 * power whose tiny identity matches the brain's IdentitySub. Every other helper throws
 * ArgumentNullException for a null brain.
 */
using System;
using Cysharp.Threading.Tasks;
using DalteLix.PubSub;

public static class BrainUtility
{
	public static void Kill(BrainBase brain)
	{
		if (brain is null) throw new ArgumentNullException(nameof(brain));
		
		brain.controller.SetState<MastaDeath>();
	}
	
	
	
	public static void Resurrect(this BrainBase brain)
	{
		if (brain is null) throw new ArgumentNullException(nameof(brain));
		
		brain.controller.SetState<MastaRevive>();
		
		SetPlayable(brain, true);
	}
	
	
	
	public static bool IsAlive(this BrainBase brain) => ! IsDead(brain);
        
        
        
    public static bool IsDead(this BrainBase brain)
    { 
        if (brain is null) throw new ArgumentNullException(nameof(brain));
        KappaToDie kpme = brain.GetConcreteCapacityOfType<KappaToDie>(); 
        // A brain without a KappaToDie capacity counts as not dead, so IsAlive returns true for
        // it.
        return kpme?.IsDead() ?? false;
    }
    
    
    #region util
    
    
    public static void Stop(BrainBase brain)
    {
        if (brain is null) throw new ArgumentNullException(nameof(brain));
        // Every movement capacity the brain has is stopped, not just the first.
        var caps = brain.GetCapacitiesOfType<IKappaToMove>();
        foreach (IKappaToMove kapp in caps)
        {
            kapp.Stop();
        }
    }
    
    public static void SetPhysicsActive(this BrainBase brain, bool value)
    {
        if (brain is null) throw new ArgumentNullException(nameof(brain));
        if (value == true) brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>().SetBodyTypeActive(true);
        else brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>().SetStatic();
    }
    
    public static void SetCrawlingActive(BrainBase brain, bool value)
    {
        if (brain is null) throw new ArgumentNullException(nameof(brain));
        brain.GetConcreteCapacityOfType<KappaCrawlerProxy>().SetCrawlingActive(value);
    }
    
    public static void SetPlayable(this BrainBase brain, bool value)
    {              
        if (brain is null) throw new ArgumentNullException(nameof(brain));
        
        SetSelectable(brain, value);
        SetRecruitable(brain, value);
        
        brain.setCheckerActivity(value);
        MessageBroker msgr = DalteLix.Singleton.Singleton<MessageBroker>.instance;
        
        BrainPlayableStatusUpdateEvent mssg = new BrainPlayableStatusUpdateEvent(brain, value);
        // The event is published with a null sender and passed by readonly reference.
        msgr.Publish(null, in mssg);
    }
    
    public static void SetSelectable(BrainBase brain, bool value)
    {
        if (brain is null) throw new ArgumentNullException(nameof(brain));
        brain.SetSelectable(value);
    }
    
    public static void SetRecruitable(BrainBase brain, bool value)
    {
        if (brain is null) throw new ArgumentNullException(nameof(brain));
        KappaCircusProxy circus = brain.GetConcreteCapacityOfType<KappaCircusProxy>();
        
        // Brains without a circus proxy are skipped; one with a proxy also quits its circus when
        // made unrecruitable.
        if (circus != null)
        {
            circus.SetRecruitable(value);
            if (value == false) circus.Quit();
        }
    }

    #endregion


    public static void UpgradeIfPossible(BrainFactoryCandidate brain)
    {
        foreach (GameplayFeaturePower power in GameplayFeatureExtensions.powers)
        {
            // Powers are checked one by one, so each matching unlocked power runs its own upgrade.
            if(
                   SaveViewEvents.isPowerV2Unlocked(power)
                && (power.ToTinyIdentity() == brain.signature.IdentitySub)
            )
            {
                new TicoutUpgradeKappa()
                {
                    brain = new BrainSelector
                    {
                        selector = BrainSelector.SelectorType.ByReference,
                        reference = brain
                    },
                    kappaToUpgrade = power.ToKappa()
                }.Execute();
            }
        }
    }
}
