/// <summary>
/// Base for area actors that react when the selected brain enters or leaves. Each update checks
/// whether any held brain is TinySelector's queue result, and calls OnSelectionAdded or
/// OnSelectionRemoved only when that answer changes.
/// </summary>
public abstract class OisterSelectionActor : OisterActor<BrainBase>
{
	bool containsSelection;

	protected override void reactDematerialize()
	{
		base.reactDematerialize();
		// Clearing this makes a rematerialized area report the selection again on its next update.
		containsSelection = false;
	}
	protected override bool CanActOn(BrainBase brain)
	{
		 return true;
	}

	protected sealed override void OnTargetAdded(BrainBase brain)
	{
		base.OnTargetAdded(brain);
    }
	protected sealed override void OnTargetRemoved(BrainBase brain)
	{
		base.OnTargetRemoved(brain);
    }

    protected override void oisterUpdate()
    {
        base.oisterUpdate();

		bool wasContaining = containsSelection;

		containsSelection = Contains( IsSelection );

		if (containsSelection != wasContaining)
		{
			if (containsSelection) OnSelectionAdded();
			else OnSelectionRemoved();
		}
	}


	bool IsSelection(BrainBase brain)
	{
		return TinySelector.instance.getFromControllablesQueue<BrainBase>() == brain;
	}

    protected virtual void OnSelectionAdded() { }

	protected virtual void OnSelectionRemoved() { }

    protected sealed override void ActOn(BrainBase brain)
    {
    }


}
