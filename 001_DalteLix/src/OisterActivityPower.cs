/*
 * Drives a building that grants a gameplay power. It insists on expressing until the power is
 * unlocked, and a run travels to that power's gym miome at arrival "arr_start". Setup logs errors
 * when the activity's building signature differs from the power's building. Interruptions are
 * piled when the tiny or the power building is missing from the encyclopedia, or when the power is
 * already unlocked. Returning null drops the failed and outro dialogs.
 */
using System.Collections;
using UnityEngine;

public class OisterActivityPower : OisterActivityBuilding
{
	public GameplayFeaturePower power;


	protected override bool EvalMustExpress()
	{
		if (!SaveViewEvents.isPowerUnlocked(power)) return true;
		return base.EvalMustExpress();
	}

	SignatureBuilding PowerBuilding
	{
		get
		{
			return power.ToTinySignature().building;
		}
	}

	string PowerToString => filterPowerToSub(power);

	string GymMiomeName => "gyms_pow-" + PowerToString;

	protected override void setupInternal()
	{
		base.setupInternal();

		if (!BuildingSignature.compare(PowerBuilding))
		{
			Debug.LogError(" ??? missmatch signatures ? activity building & power tiny building", this);
			Debug.LogError(" > " + BuildingSignature);
			Debug.LogError(" > " + PowerBuilding);
		}
	}

	protected override void evalInterruptions()
	{
		base.evalInterruptions();
		pileInterruption("UNKNOWN merlie:" + TinySignature, !Encyclopedia.Instance.Contains(TinySignature));
		pileInterruption("UNKNOWN bat:" + PowerBuilding, !Encyclopedia.Instance.Contains(PowerBuilding));
		pileInterruption("PWR ALREADY UNLOCKED : " + power, SaveViewEvents.isPowerUnlocked(power));
	}

	protected override IEnumerator ExecBuildingActivity()
	{
		if (!SaveViewEvents.isPowerUnlocked(power)) yield return execGym();
	}

	IEnumerator execGym()
	{
		yield return null;

		InfoConnectorArrival miome = new InfoConnectorArrival();
		miome.setupMiomeSignature(GymMiomeName);
		miome.arrival = "arr_start";

		// Travels only when the connector resolves; otherwise it only warns, and the activity ends
		// without moving.
		if (miome.isValid())
		{
			Terbosity.flow("village." + PowerToString, "go to gym : " + miome.stringify());
			MiomesStreamer.travelToArrival(miome);
		}
		else Debug.LogWarning("talker.power : invalid connector " + miome.stringify());

	}

	protected override string GetFailedDialog()
	{
		return null;
	}

	protected override string GetOutroDialog()
	{
		return null;
	}


	/// <summary>
	/// Removes "power" and lowercases the enum name: a name "powerX" becomes "x", which gives the
	/// gym miome "gyms_pow-x".
	/// </summary>
	public static string filterPowerToSub(GameplayFeaturePower power)
	{
		return power.ToString().Replace("power", string.Empty).ToLower();
	}
}
