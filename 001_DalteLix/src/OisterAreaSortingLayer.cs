/*
 * Moves a brain crossing a tracked area to gameplay foreground sorting on entry and back on exit,
 * ignoring null crossers.
 */
using fwp.industries.facebook;
using TMPro;
using UnityEngine;

public class OisterAreaSortingLayer : OisterBase, iReactorAreaTracker
{
	public void onAreaEnter(OisterAreaTracker area, BrainBase crosser)
	{
		crosser?.Appearance.SetSortingGameplayForeground(true);
	}

	public void onAreaExit(OisterAreaTracker area, BrainBase crosser)
	{
		crosser?.Appearance.SetSortingGameplayForeground(false);
	}
}
