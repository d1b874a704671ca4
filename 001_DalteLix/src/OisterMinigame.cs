/*
 * Abstract minigame lifecycle. LaunchGame and StopGame toggle onGoing and ignore repeat calls;
 * each runs its subclass hook before raising its public event. While the game runs, the sealed
 * per-frame update checks GameWon first. If a play area is set and no TinyTeam brain overlaps it,
 * the game stops; otherwise MinigameUpdate is called.
 */
using System;
using UnityEngine;

public abstract class OisterMinigame : OisterBase
{
	public Action onGameLaunch;
	public Action onGameStop;
	public Action onGameWon;

	[SerializeField][Tooltip("If left empty the play area will be infinite")]
	private BoundingBoxBounds playArea;
	private bool onGoing;
	

	public void LaunchGame()
	{
		if (onGoing)
		{
			return;
		}
		onGoing = true;
		OnGameLaunch();
		onGameLaunch?.Invoke();
	}

	protected virtual void OnGameLaunch()
	{

	}

	public bool GameIsInProgress()
	{
		return this.onGoing;
	}

	protected sealed override void oisterUpdate()
	{
		base.oisterUpdate();

		if (!onGoing)
		{
			return;
		}

		if (GameWon())
		{
			OnGameWon();
			return;
		}

		if (EveryoneLeftPlayArea())
		{
			StopGame();
			return;
		}

		MinigameUpdate();
	}

	protected abstract bool GameWon();

	private bool EveryoneLeftPlayArea()
	{
		// Without a play area the game never stops for lack of players.
		if (playArea == null)
		{
			return false;
		}
		foreach (BrainBase brain in TinyTeam.instance)
		{
			if (playArea.overlaps(brain.getBbox()))
			{
				return false;
			}
		}
		return true;
	}

	private void OnGameWon()
	{
		// Stopping first means listeners receive onGameStop before onGameWon, and the game is no
		// longer in progress when onGameWon fires.
		StopGame();
		onGameWon?.Invoke();
	}

	public void StopGame()
	{
		if (!onGoing)
		{
			return;
		}
		onGoing = false;
		OnGameStop();
		onGameStop?.Invoke();
	}

	protected virtual void OnGameStop()
	{

	}

	protected override void onDestroy()
	{
		base.onDestroy();
		// Listeners still get onGameStop if the object is destroyed mid-game; the guard in
		// StopGame makes this a no-op otherwise.
		StopGame();
	}

	protected virtual void MinigameUpdate()
	{

	}


	public override string stringify()
	{
		return base.stringify()
			+ "\n ongoing ? " + onGoing.ToString();
	}

	protected override string getStamp()
	{
		return "[OisterMinigame] ";
	}
}
