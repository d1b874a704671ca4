/*
 * Sets an animator trigger on this object's Appearance when a BrainBase enters its bounding box.
 * build registers it with the checker for BrainBase, and TriggerEnter uses the string form of
 * triggerId as the trigger name; exit does nothing.
 */
using fwp.industries.facebook;
using UnityEngine;

public class OisterAnimTrigger : OisterBase, ITriggerReactor, ITriggerArea, iTiniesFacebook, IFacebook, iOctreeCandidate
{
	[SerializeField] public BoundingBoxBounds bbox;

	[SerializeField] public OisterAnimParameter triggerId;

	protected override void build()
	{
		base.build();
		fetchChecker().listen(this, typeof(BrainBase));
	}

	public BoundingBox getBbox()
	{
		return bbox;
	}

	public bool inArea(BoundingBox other)
	{
		// A missing or unusable box never reports an overlap.
		if(!IsUsable())
		{
			return false;
		}

		return bbox.overlaps(other);
	}

	public bool IsUsable()
	{
		return bbox != null && bbox.isUsable();
	}

	public void TriggerEnter(ITriggerArea area)
	{
		Appearance.SetTrigger(triggerId.ToString());
	}

	public void TriggerExit(ITriggerArea area)
	{

	}

    public bool IsChecking()
    {
        return true;
    }

    public BoundingBox getOctreeBbox()
    {
        return bbox;
    }
}
