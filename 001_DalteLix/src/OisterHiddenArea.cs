/*
 * Hides or reveals an area, either by fading its limb sprites or by setting an animator flag,
 * based on how many brains its tracker holds and on whether the selected brain is inside. Area
 * enter and exit recount the occupants and toggle to match. The optional FMOD bridge plays a local
 * sound when the first occupant, if it is selected, enters, or when the last occupant leaves.
 */
using UnityEngine;
using DalteLix.Chronos;

public class OisterHiddenArea : OisterSelectionActor, iReactorAreaTracker
{

	[Header("hidden area")]
    public HiddenAreaType areaType;
    [SerializeField]public AppearanceLimbsSprites limbs;
    [SerializeField]public FMODEmittersBridge fMODEmittersBridge;

    const string TAG_HIDDEN = "hidden";
	const string animator_bool_visible = "visible";
    protected override void validateInstance(bool force)
    {
        base.validateInstance(force);
        limbSetup(false);
    }

    [ContextMenu("force limb setup")]
	void cmLimbSetup()
	{
		limbSetup(true);	
	}

    void limbSetup(bool force = false)
    {
        if (limbs == null) return;

        // Because | binds tighter than ||, a missing pivot, missing tags or force each rewrite
        // both the tags and the pivot.
        if (!limbs.hasPivot || !limbs.hasTags | force)
        {
            limbs.setTags(new string[] { TAG_HIDDEN }, true);
            limbs.setPivot(WrapperAppearanceVisual.getVisualPivot(transform), true);
        }
    }

    protected override void setupInternal()
    {
		base.setupInternal();

		if(areaType == HiddenAreaType.hiddenTags )
            Appearance.limbs = limbs;
    }



    protected override void OnSelectionAdded()
    {
		toggle(true);
    }

    protected override void OnSelectionRemoved()
    {
		toggle(false);
    }

    void toggle(int countInside)
    {
		toggle( countInside>0 );
    }

    void toggle(bool inside)
    {
        switch (areaType)
        {
            case HiddenAreaType.animated:
                Appearance.SetBool(animator_bool_visible, inside == false);
                break;
            case HiddenAreaType.hiddenTags:
                if (inside)
                    limbs.fadeTransparent(3);
                else
                    limbs.fadeOpaque(3);
                break;
        }
    }



	public void onAreaEnter(OisterAreaTracker area, BrainBase crosser)
	{
        int count = area.ContainsCount();
		
		toggle(count);

        // A count of 1 means this crosser is the only occupant, so the sound plays once per entry
        // into an empty area, and only for the selected brain.
        if (fMODEmittersBridge != null && crosser.isSelected() && count == 1)
			fMODEmittersBridge.playLocalSfx("emitter_in");
    }

	

	public void onAreaExit(OisterAreaTracker area, BrainBase crosser)
	{
        int count = area.ContainsCount();
        toggle( count );

        if (fMODEmittersBridge != null && count == 0)
            fMODEmittersBridge.playLocalSfx("emitter_in");
	}

	public enum HiddenAreaType
	{
		animated = 0,
		hiddenTags = 1,
	}

}
