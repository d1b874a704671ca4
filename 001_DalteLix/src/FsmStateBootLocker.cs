/*
 * Keeps the wait locked while the base wait locks, then for 0 to 9 extra checks (one per call),
 * then, when waitForReveal is set, while either screen fader is fading.
 */
using UnityEngine;

public class FsmStateBootLocker : MakerEngineWait
{
	public bool waitForReveal = false;
	private int delayRnd = 0;
	public override void OnEnter()
	{
		base.OnEnter();
		delayRnd = Random.Range(0, 10);
	}

	protected override bool isLocking()
	{
		if (base.isLocking()) return true;

		if (delayRnd > 0)
		{
			delayRnd--;
			return true;
		}

		#region customers

		if (waitForReveal)
		{
			if (CircleFadeTransition.instance != null && CircleFadeTransition.instance.isFading())
				return true;

			if (DalteLix.Fader.Fader.instance != null && DalteLix.Fader.Fader.instance.IsFading)
				return true;
		}
		#endregion

		return false;
	}
}
