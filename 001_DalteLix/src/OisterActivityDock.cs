/*
 * Harbour travel activity: its timeline step only waits one frame, and arrival uses the
 * "harbour_arrival" name.
 */
using System.Collections;

public class OisterActivityDock : OisterActivityTravel
{
	// ========== activity overrides

	protected override IEnumerator ExecTimeline() { yield return (null);  }


	protected override string GetArrivalFsmName() { return ("harbour_arrival"); }

}
