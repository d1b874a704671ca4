/*
 * Lets the player edit their tiny's group on a selection wheel opened with BR. On opening it takes
 * the controlled tiny as leader. The group color is the leader's circus color, or the next
 * available color when the leader has the default one. The leader and every tiny already wearing
 * the group color are marked as starting members. The south button toggles the selected cell's
 * membership and recolors it. Closing makes each changed tiny leave its group, then one recruiter
 * recruits every tiny newly marked as a member.
 */
using System.Collections.Generic;
using DalteLix.UIComponent;
using UnityEngine;

public class OverlayGroupManagement : OverlayTinyWheel
{
	/// <summary>
	/// Index into TinyTeam; wheel cell i and index i of the arrays below are used for the same team
	/// member.
	/// </summary>
	private int leaderIdx;
	private Color groupColor;

	/// <summary>
	/// The starting state stays untouched so ApplyModifications can act only on differences from
	/// the working copy cloned from it.
	/// </summary>
	private bool[] groupMembershipInitialState;
	private Color[] initialGroupColors;
	private bool[] groupMembershipState;

	protected override void reactBeforeOpening()
	{
		base.reactBeforeOpening();

		leaderIdx = GetPlayerControlledTinyIndex();
		groupColor = GetGroupColor(GetTinyByIndex(leaderIdx));
		PopulateInitialState(out groupMembershipInitialState, out initialGroupColors);
		groupMembershipState = (bool[]) groupMembershipInitialState.Clone();
		
		base.reactBeforeOpening();
		UpdateBackgroundColorOfLeaderCellIfNeeded(leaderIdx);
		ActivateOptionalFeedbackOfLeaderCell(leaderIdx);
	}

	private int GetPlayerControlledTinyIndex()
	{
		var tiny = TinySelector.instance.getFromControllablesQueue<BrainCritterTiny>();
		return DalteLix.Singleton.Singleton<TinyTeam>.instance.GetIndexOf(tiny);
	}

	private Color GetGroupColor(BrainCritterTiny leader)
	{
		Color groupColor = GetCircusColorOf(leader);
		if (groupColor == KappaCircusProxy.colors.GetDefaultColor())
		{
			groupColor = KappaCircusProxy.colors.GetNextAvailableColor();
		}

		return groupColor;
	}

	private void PopulateInitialState(out bool[] initialState, out Color[] colors)
	{
		initialState = new bool[TiniesCount()];
		colors = new Color[TiniesCount()];

		for (int i = 0; i < initialState.Length; i++)
		{
			colors[i] = GetCircusColorOf(GetTinyByIndex(i));

			// The leader is always a starting member, even when its default color was replaced by
			// the next available one.
			initialState[i] = (i == leaderIdx) || (colors[i] == groupColor);
		}
	}

	private int TiniesCount()
	{
		return DalteLix.Singleton.Singleton<TinyTeam>.instance.Count;
	}

	protected override bool IsTinyCellSelectable(BrainCritterTiny tiny)
	{
		var tinyProps = GetTinyByIndex(leaderIdx).GetConcreteCapacityOfType<KappaToRecruit>();
		// A cell is selectable when its tiny is within the leader's recruit range or already
		// recruited by the leader.
		return tinyProps.IsWithinRange(tiny) || tinyProps.HasAlreadyBeenRecruited(tiny);
	}

	private void UpdateBackgroundColorOfLeaderCellIfNeeded(int leaderIdx)
	{
		Transform leaderCell = selectionWheel.GetChildAt(leaderIdx).transform;

		Color leaderCellBgColor = GetBackgroundColorOf(leaderCell);

		// Only RGB is compared, so a cell whose background differs only in alpha is left as it is.
		if (CompareColorsIgnoringAlpha(leaderCellBgColor, groupColor) == false)
		{
			SetBackgroundColorOf(leaderCell, groupColor);
		}
	}

	private void ActivateOptionalFeedbackOfLeaderCell(int leaderIdx)
	{
		UIComponentItem leaderCell = selectionWheel.GetChildAt(leaderIdx) as UIComponentItem;

		leaderCell.SetOptionalFeedbackActive(true);
	}

	private bool CompareColorsIgnoringAlpha(Color a, Color b)
	{
		return (a.r == b.r) && (a.g == b.g) && (a.b == b.b);
	}

	protected override void CloseWheel()
	{
		// Changes are applied before the base closes the wheel.
		ApplyModifications();

		base.CloseWheel();
	}

	protected override InputButtons OpeningButton() { return InputButtons.BR; }

	protected override bool OnButtonReleased(InputButtons type)
	{
		switch (type)
		{
			case InputButtons.PAD_SOUTH:
			{
				// Returning true keeps the south button from reaching the base handling.
				ToggleGroupMembershipOf(currentSelectionIndex);
				return true;
			}
		}

		return base.OnButtonReleased(type);
	}

	private void ToggleGroupMembershipOf(int tinyIndex)
	{
		groupMembershipState[tinyIndex] = !groupMembershipState[tinyIndex];

		Transform cell = selectionWheel.GetChildAt(tinyIndex).transform;
		SetBackgroundColorOf(cell, groupMembershipState[tinyIndex] ? groupColor : GetDefaultColorOf(tinyIndex));
	}

	private Color GetDefaultColorOf(int tinyIndex)
	{
		var initialColor = initialGroupColors[tinyIndex];
		// A tiny that started with the group color shows the default color when removed, since the
		// group color would still read as membership.
		return (initialColor == groupColor) ? KappaCircusProxy.colors.GetDefaultColor() : initialColor;
	}

	private void ApplyModifications()
	{
		var tiniesToRecruit = new List<BrainBase>();

		for (int i = 0; i < groupMembershipState.Length; i++)
		{
			// Unchanged tinies are skipped; both added and removed ones leave their current group
			// first.
			if (groupMembershipState[i] == groupMembershipInitialState[i]) continue;

			KappaToRecruit tinyState = GetTinyByIndex(i).GetConcreteCapacityOfType<KappaToRecruit>();

			tinyState.LeaveGroup();
			if (groupMembershipState[i])
			{
				tiniesToRecruit.Add(GetTinyByIndex(i));
			}
		}

		// Example: starting members [true, true, false] with leader 0, now [false, true, true]:
		// the leader left, tiny 1 is a member both before and now, so it becomes recruiter and
		// recruits tiny 2. With no members left the index is -1, the tiny is null and the ?. skips
		// recruiting.
		BrainCritterTiny recruiter = SelectRecruiterBasedOnChanges();
                       recruiter?.GetConcreteCapacityOfType<KappaToRecruit>()
                       .Recruit(tiniesToRecruit, false);
	}

	private BrainCritterTiny SelectRecruiterBasedOnChanges()
	{
		int newLeaderIdx = LeaderHasLeft() == false ? leaderIdx : GetInTheGroupFromTheStartTiny();
		if (newLeaderIdx == -1)
		{
			newLeaderIdx = GetInTheGroupTiny();
		}

		return GetTinyByIndex(newLeaderIdx);
	}

	private bool LeaderHasLeft()
	{
		return groupMembershipState[leaderIdx] == false;
	}

	private int GetInTheGroupFromTheStartTiny()
	{
		for (int i = 0; i < groupMembershipState.Length; i++)
		{
			// Matches a tiny that is a member now and was one at the start.
			if (groupMembershipState[i] && (groupMembershipState[i] == groupMembershipInitialState[i]))
			{
				return i;
			}
		}

		return -1;
	}

	private int GetInTheGroupTiny()
	{
		for (int i = 0; i < groupMembershipState.Length; i++)
		{
			if (groupMembershipState[i])
			{
				return i;
			}
		}

		return -1;
	}

	private BrainCritterTiny GetTinyByIndex(int index)
	{
		// A negative index, as returned when no member is found, gives null instead of indexing
		// the team.
		return index < 0 ? null : DalteLix.Singleton.Singleton<TinyTeam>.instance[index];
	}
}
