/*
 * Instantiates a swarm from prefabEssaim after setup and, when the west pad button is released,
 * makes that swarm the controllable selection.
 */
using UnityEngine;

public class KappaToEssaim : KappaBase , ISelectableButton
{


	public GameObject prefabEssaim;
	BrainSwarm essaim;
	KappaToRadar essaim_radar;

	public override void LateInit()
	{
		base.LateInit();
		var instantiation = Object.Instantiate(prefabEssaim);
		essaim = instantiation.GetComponent<BrainSwarm>();
		essaim.setupLucolier((object) brain as BrainCritterTiny);
		essaim_radar = essaim.GetCapacityOfType<KappaToRadar>();

	}




	public bool onButton(InputButtons type, bool status)
	{
		if(type == InputButtons.PAD_WEST)
		{
			if(status == false )
			{
				Debug.Log("WEST:swarm");
				TinySelector.instance.setControllableSelection(essaim);
				// True reports the input as handled; other buttons and presses return false.
				return true;
			}
		}
		return false;
	}
}
