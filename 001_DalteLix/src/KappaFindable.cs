/*
 * Base for components that a brain can find and that can be tested as trigger areas. The IFindable
 * and ITriggerArea members are implemented explicitly and forward to protected virtual hooks for
 * subclasses. dematerialize unsubscribes the object from TinyFacebook after the base teardown.
 */
using UnityEngine;

public abstract class KappaFindable : KappaBase, IFindable, ITriggerArea, iTiniesFacebook, fwp.industries.facebook.IFacebook
{
    [SerializeField]
    private BoundingBoxBounds bbox;

	Transform IFindable.transform => base.transform;

	public override void dematerialize()
    {
        base.dematerialize();
		TinyFacebook.unsub(this);
    }
	
	public virtual bool IsFindable() 
	{ 
		return true;
	}

	bool IFindable.IsSatisfiedBy(BrainBase brain)
	{
		return IsSatisfiedBy(brain);
	}

	protected virtual bool IsSatisfiedBy(BrainBase brain)
	{
		return true;
	}

	void IFindable.FoundBy(BrainBase brain, bool isSelection)
	{
		// FoundBy always runs first; FoundBySelection follows only for a selection find, and
		// UnfoundBy keeps the same order.
		FoundBy(brain, isSelection);
		if(isSelection)
			FoundBySelection(brain);
	}

	protected virtual void FoundBy(BrainBase brain, bool isSelection)
	{

	}

	protected virtual void FoundBySelection(BrainBase brain)
	{

	}

	void IFindable.UnfoundBy(BrainBase brain, bool isSelection)
	{
		UnfoundBy(brain, isSelection);
		if(isSelection)
			UnfoundBySelection(brain);
	}

	protected virtual void UnfoundBy(BrainBase brain, bool isSelection)
	{

	}

	protected virtual void UnfoundBySelection(BrainBase brain)
	{

	}


    bool ITriggerArea.inArea(BoundingBox other)
    {
        // Both areas must be usable before the overlap test runs, because && stops at the first
        // false.
        return ((ITriggerArea)this).IsUsable() && other.isUsable() && ((ITriggerArea)this).getBbox().overlaps(other);
    }
	
	bool ITriggerArea.IsUsable()
	{
        // An inactive or disabled owning brain makes the area unusable; otherwise the bounding box
        // decides, and a null box counts as unusable.
        if (brain != null && !brain.isActiveAndEnabled)
            return false;

        return ((ITriggerArea)this).getBbox()?.isUsable() ?? false;
    }

    BoundingBox ITriggerArea.getBbox()
    {
        return bbox;
    }

    public override string stringify()
    {
        string res = base.stringify();
		res += "\nfindable?" + IsFindable();
		return res;
    }
}
