/*
 * Darkens or reveals an area, either by fading limb sprites or by setting an animator flag, and
 * turns back a crosser who brings no working dynamo. Entering a zone portal searches the crosser's
 * circus members for the first brain with a dynamo capacity. If there is none, or its dynamo is
 * off, uturn moves the selected brain uturnDistance along x. Otherwise the area lights up, and
 * oisterUpdate follows later dynamo switches until the portal is left. Selection changes from the
 * base class also toggle the area.
 */
using UnityEngine;
using DalteLix.Chronos;
using DalteLix.Collections;

public class OisterDarkArea : OisterSelectionActor,iReactorAreaZoposTracker ,iReactorAreaTracker
{
	[Header("hidden area")]
    public HiddenAreaType areaType;
    [SerializeField]public AppearanceLimbsSprites limbs;

    const string TAG_HIDDEN = "hidden";
	const string animator_bool_visible = "visible";

	

	public float uturnDistance = 4f;

	BrainBase brainLucolier=null ;

	ZonePortal zopoCrossed;
	/// <summary>
	/// This is set to true only after dynamo has been assigned in onZopoEnter, so oisterUpdate can
	/// read dynamo whenever this is true.
	/// </summary>
	bool isInsideArea = false;
	/// <summary>
	/// Holds the last lit state that was applied, so oisterUpdate toggles only when the dynamo
	/// state changes, not on every frame.
	/// </summary>
	bool isDark = true;

	KappaToUseDynamo dynamo;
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

        // Because | binds tighter than ||, this reads as a missing pivot, or missing tags or
        // force; any of the three rewrites both the tags and the pivot.
        if (!limbs.hasPivot || !limbs.hasTags | force)
        {
            limbs.setTags(new string[] { TAG_HIDDEN }, true);
            limbs.setPivot(WrapperAppearanceVisual.getVisualPivot(transform), true);
        }
    }

    protected override void setupInternal()
    {
		base.setupInternal();

		// Only the tag mode shares these limbs with Appearance; the animated mode drives
		// Appearance's animator instead.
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
                // The animator flag is the inverse of being inside: being inside clears visible,
                // and being outside sets it.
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



     

	}

	public void uturn()
	{
		Debug.Log("uturn called");

		// Input is blocked before the order is sent and is unblocked only in the order's
		// completion callback, so the player cannot steer while the brain is being moved back.
		new TicoutSetInputsBlockerActive() { value = true }.Execute();

		new TicoutOrderToGoToRelative()
		{
			brainToOrder = new BrainSelector() { selector = BrainSelector.SelectorType.Selected },
			relativeToBrainDestinationPoint = new Vector2(uturnDistance, 0)
		}.Execute(
			() => 	new TicoutSetInputsBlockerActive() { value = false }.Execute()
		);



	}
	public void onAreaExit(OisterAreaTracker area, BrainBase crosser)
	{
		int count = area.ContainsCount();

	}


	public void onZopoEnter(ZonePortal zopo, BrainBase crosser)
	{
		zopoCrossed = zopo;
		
			
			

            Debug.Log("zopo is : " + zopo);
			Debug.Log("zopo position : " + zopo.transform.position);
			Debug.Log("crosser : " + crosser.position);

        // Example with uturnDistance 4: a crosser at x 2 and a portal at x 5 keep +4, while a
        // crosser at x 7 flips it to -4. The else branch never turns a negative value positive, so
        // repeated entries from the right stay negative.
        if (crosser.position.x < zopo.position.x)
		{
			uturnDistance = System.Math.Abs(uturnDistance);
			Debug.Log("go droite +");
        }
        else if (uturnDistance > 0)
		{
			uturnDistance = -uturnDistance;
			Debug.Log("go gauche -");
		}
		

		KappaCircusProxy circusesTini = crosser.GetCapacityOfType<KappaCircusProxy>();
		brainLucolier = null;
	

		foreach (var member in circusesTini.GetMembers())
		{
			var brain = member.brain;

			if (brain.GetCapacityOfType<KappaToUseDynamo>() != null)
			{
				// The first member with a dynamo capacity is used; brainLucolier stays null
				// if none is found now.
				brainLucolier = brain;


				Debug.Log("Lucolier detected" );
				break;
			}

		}



		if (brainLucolier != null)
		{
			dynamo = brainLucolier.GetConcreteCapacityOfType<KappaToUseDynamo>();
			Debug.Log("kappa : " + dynamo.getIsDynamoTurnedOn().ToString());



			if (dynamo.getIsDynamoTurnedOn() == false)
			{
				Debug.Log("call fonction U turn");
				uturn();
			}

			else
			{  // si la dynamo est ON alors
				Debug.Log("dynamo ON");
				toggle(true);
				isInsideArea = true;
				isDark = false;
				Debug.Log("zopo: " + zopo);
			}

		}
		else {

			Debug.Log("no lucolier --> call u turn");
			uturn();
			
				
			
        
		}

		




    }



	public void onZopoExit(ZonePortal zopo, BrainBase crosser)
	{
		

        Debug.Log("has exit");

		toggle(false);
		isInsideArea = false;



    }



	protected override void oisterUpdate()
	{
		base.oisterUpdate();

        if (isInsideArea)
		{

			if(dynamo.getIsDynamoTurnedOn()==false && isDark==false)
            {
				Debug.Log("DYNAMO OFF");

				toggle(false);
				isDark = true;
			}
			else if (dynamo.getIsDynamoTurnedOn() == true && isDark == true)
			{
				Debug.Log("DYNAMO ON");

				toggle(true);
				isDark = false;
			}

		}



   }

	public enum HiddenAreaType
	{
		animated = 0,
		hiddenTags = 1,
	}


}
