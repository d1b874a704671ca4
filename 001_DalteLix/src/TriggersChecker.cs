/*
 * Groups trigger listeners by area type. listen and unlisten route each reactor to the comparator
 * for its type, which is created on first request. updateTriggers and updateTriggersFixed ask each
 * comparator in their list to recompute overlaps while the component is enabled, and clean purges
 * null reactors from each comparator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TriggersChecker : TiniesAtom {
	List<TriggersComparator> comparators = new List<TriggersComparator>();
	List<TriggersComparator> comparatorsFixed = new List<TriggersComparator>();

	public void clean() {
		for (int i = 0; i < comparators.Count; i++)
			comparators[i].clean();
	}

	/// <summary>
	/// Matches by exact Type; on a miss, a new comparator bound to this checker is appended to
	/// comparators and returned.
	/// </summary>
	TriggersComparator fetchComparator(Type areaType, bool updateFixed = false) {
		TriggersComparator comp;
		if (updateFixed) {
			for (int i = 0; i < comparatorsFixed.Count; i++) {
				if (comparators[i].isComparingType(areaType))
					return comparators[i];
			}
		} else {
			for (int i = 0; i < comparators.Count; i++) {
				if (comparators[i].isComparingType(areaType))
					return comparators[i];
			}
		}
		comp = new TriggersComparator(this, areaType);
		comparators.Add(comp);
		return comp;
	}

	public void updateTriggers() {
		if (!enabled)
			return;
		if (comparators.Count <= 0)
			return;
		for (int i = 0; i < comparators.Count; i++) {
			comparators[i].update();
		}
	}

	public void updateTriggersFixed() {
		if (!enabled)
			return;
		if (comparatorsFixed.Count <= 0)
			return;
		for (int i = 0; i < comparatorsFixed.Count; i++) {
			comparatorsFixed[i].update();
		}
	}

	public void listen(ITriggerReactor candidate, Type triggerType, bool updateFixed = false) {
		fetchComparator(triggerType).listen(candidate);
	}

	/// <summary>
	/// Unlistening from a type that was never listened to creates an empty comparator for that
	/// type.
	/// </summary>
	public void unlisten(ITriggerReactor candidate, Type triggerType) {
		fetchComparator(triggerType).unlisten(candidate);
	}

	#region debug shit

	[ContextMenu("log comparators")]
	void logComparators() {
		Debug.Log(getStamp() + " has x" + comparators.Count + " comparators");
		for (int i = 0; i < comparators.Count; i++) {
			Debug.Log(comparators[i].stringify());
		}
	}

	/// <summary>
	/// One header line, then each comparator's own dump.
	/// </summary>
	public override string stringify() {
		string r = "[" + name + "] checker.comparators x" + comparators.Count;
		for (int i = 0; i < comparators.Count; i++) {
			r += "\n" + comparators[i].stringify();
		}
		return r;
	}

	#endregion
}
