/*
 * Kitchen building: it asks for attention when the kitchen has solvable recipes, adds a
 * missing-base-ingredient dialog on top of the base overrides, and its activity opens the cooking
 * overlay for this kitchen and waits for it to open and close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OisterActivityCooking : OisterActivityBuilding
{
	[Header("overlay filter")]
	public SignatureKitchen kitchen = null;

	[Header("dialogs")]
	[Tooltip("quand la cuisine manque de son ingredient de base")]
	public string dialog_missingBaseIngredient = null;

	protected override bool EvalMustExpress()
	{
		if (OverlayCooking.KitchenHasSolvables(kitchen)) { return (true); }
		return base.EvalMustExpress();
	}

	protected override bool MustDialogNoContent()
	{
		// When the kitchen reports all found, the no-content dialog path is not taken.
		if (OverlayCooking.KitchenHasFoundAll(kitchen, false)) { return (false); }
		return base.MustDialogNoContent();
	}

	protected override void evalOverrides()
	{
		base.evalOverrides();
		// Runs after the base overrides and only when a dialog uid is set and the kitchen lacks
		// its base ingredient.
		if (string.IsNullOrEmpty(dialog_missingBaseIngredient) == false
			&& kitchen.HasBaseIngredient() == false)
		{
			pileOverrideDialog(dialog_missingBaseIngredient);
		}
	}

	protected override IEnumerator ExecBuildingActivity()
	{
		OverlayCooking oKitchen = null;
		// The kitchen is set inside the callback, before the first wait ends.
		TiniesOverlay.openOverlay<OverlayCooking>(TiniesOverlays.cooking, (ovl) => { oKitchen = ovl; oKitchen.SetKitchen(kitchen); });
		yield return (new WaitUntil(() => { return (oKitchen != null); }));
		yield return (new WaitUntil(() => { return (oKitchen == null); }));
	}
}
