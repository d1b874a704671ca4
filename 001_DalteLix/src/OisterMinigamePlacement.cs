/*
 * Placement minigame: every area validator must stay satisfied without a break for collectTimer
 * seconds. Launch resets the timer, activates and shows every area, and sends the start PlayMaker
 * event. Stop and materialize deactivate and hide the areas. Each update counts the timer down
 * while all areas are satisfied and resets it to collectTimer as soon as one is not.
 */
using DalteLix.Tico;
using UnityEngine;

public class OisterMinigamePlacement : OisterMinigame
{
	[SerializeField] private OisterAreaValidator[] areas;
	[SerializeField] private TicoutSendPlaymakerEvent sendMakerEvent_Start;

    [SerializeField] private float collectTimer;
    private float _timer;

    

    protected override void onEnabled()
	{
		base.onEnabled();
	}

    protected override System.Collections.IEnumerator execDelayedSetup()
    {
        yield return base.execDelayedSetup();
		yield return null;
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
		SetAreasActive(false);
	}

	protected override void OnGameLaunch()
	{
		base.OnGameLaunch();

		this._timer = collectTimer;

		SetAreasActive(true);
		SendMakerEvent_Start();
	}

	protected override void OnGameStop()
	{
		base.OnGameStop();
		SetAreasActive(false);
	}

	protected override void MinigameUpdate()
    {
        base.MinigameUpdate();
		updTimer();
    }
    private void updTimer()
    {
        if (AreasSatisfied())
        {
            if (this._timer > 0)
            {
                this._timer -= Time.deltaTime;
            }
        }
        else
        {
            this._timer = collectTimer;
        }
    }

    protected void SetAreasActive(bool value)
	{
		foreach(OisterAreaValidator area in areas)
		{
			area.SetAreaActive(value);
			// The validator is switched before its GameObject, so deactivation unsubscribes and
			// hides visuals before the object is disabled.
			area.gameObject.SetActive(value);
		}
	}

	protected override bool GameWon()
	{
		// With collectTimer 2, about 2 s of unbroken satisfaction brings the timer to 0 or below
		// and wins. With no areas, AreasSatisfied is true.
		return this._timer <= 0 && AreasSatisfied();
	}

	protected bool AreasSatisfied()
	{
		for (int i = 0; i < areas.Length; i++)
		{
			if (!areas[i].Satisfied())
			{
				return false;
			}
		}
		return true;
	}

	private void SendMakerEvent_Start()
	{
		sendMakerEvent_Start?.Execute();
	}
}
