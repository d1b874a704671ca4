/*
 * Base for areas that keep a list of the tinies currently inside. Subclasses report crossings
 * through OnTinyEnter and OnTinyExit. These ignore duplicate entries and unknown exits, and raise
 * the specific event and then onChange only when the list changes.
 */
using System;
using System.Collections.Generic;

public abstract class OisterAreaTracker : OisterBase
{
	public Action onTinyEnter;
	public Action onTinyExit;
	public Action onChange;

	protected List<BrainCritterTiny> inAreaTinies;

	protected override void build()
	{
		base.build();
		// Created in build, so the counting and lookup methods depend on build having run.
		inAreaTinies = new List<BrainCritterTiny>();
	}

	protected override void reactDematerialize()
	{
		base.reactDematerialize();
		inAreaTinies.Clear();
	}

	public bool ContainsSomething()
	{
		return ContainsCount() > 0;
	}

	public int ContainsCount()
	{
		return inAreaTinies.Count;
	}

	public bool Contains(string identity)
	{
		// True when any tiny inside matches the job identity; false for an empty area.
		return inAreaTinies.Exists(tiny => tiny.signature.isJob(identity));
	}

	protected virtual void OnTinyEnter(BrainCritterTiny tiny)
	{
		if (!inAreaTinies.Contains(tiny))
		{
			inAreaTinies.Add(tiny);
			onTinyEnter?.Invoke();
			onChange?.Invoke();
		}
	}

	protected virtual void OnTinyExit(BrainCritterTiny tiny)
	{
		if (inAreaTinies.Contains(tiny))
		{
			inAreaTinies.Remove(tiny);
			onTinyExit?.Invoke();
			onChange?.Invoke();
		}
	}
}
