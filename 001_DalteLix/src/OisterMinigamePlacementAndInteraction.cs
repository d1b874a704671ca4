/*
 * Placement variant won by an interaction instead of the timer. The touchable is findable only
 * while every area is satisfied. A brain interacting with it during the game sets a flag that,
 * together with satisfied areas, wins the game. The touchable starts unfindable and is made
 * unfindable again, with its handler removed, when the game stops.
 */
using UnityEngine;

public class OisterMinigamePlacementAndInteraction : OisterMinigamePlacement
{
	[SerializeField] private OisterTouchable touchable;
	private bool interactionHappened;

	protected override void validateInstance(bool force)
	{
		base.validateInstance(force);

		if (touchable == null)
		{
			Debug.LogError("no touchable ref", this);
		}
	}

    protected override void setupInternal()
    {
        base.setupInternal();
		touchable?.SetFindable(false);
    }

    protected override void OnGameLaunch()
	{
		base.OnGameLaunch();

		// Reset on each launch so that an interaction from an earlier run does not count.
		interactionHappened = false;
		touchable.brainInteracted += OnBrainInteracted;
	}

	protected override void OnGameStop()
	{
		base.OnGameStop();

		touchable.SetFindable(false);
		touchable.brainInteracted -= OnBrainInteracted;
	}

	private void OnBrainInteracted(object sender, BrainBase brain)
	{
		interactionHappened = true;
	}

	protected override bool GameWon()
	{
		// The inherited timer still counts down but plays no part in winning here.
		return AreasSatisfied() && interactionHappened;
	}


	protected override void MinigameUpdate()
	{
		base.MinigameUpdate();

		// Reapplied every frame, so the touchable stops being findable as soon as any area fails.
		touchable.SetFindable(AreasSatisfied());
	}

	public override string stringify()
	{
		string status = base.stringify();
		status += stringifyFormatStatus(interactionHappened, "interaction.happened?");
		status += stringifyFormatStatus(touchable.IsFindable(), "touchable.findable?");
		return status;
	}
}
