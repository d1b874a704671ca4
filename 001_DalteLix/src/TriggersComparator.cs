/*
 * Tracks overlaps between registered reactors and every zone of one area type. Each ComparatorArea
 * pairs a reactor with the zones it currently overlaps. On each call, update pulls the zones from
 * TinyFacebook, tests each one against the reactor's bounding box, and turns changes in that set
 * into enter and exit callbacks on the reactor and, for ITriggerAreaActive zones, on the zone.
 * Listeners are unique per reactor reference, and dead reactors or zones are purged through clean
 * before testing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TriggersComparator {


	public class ComparatorArea {
		public ITriggerReactor reactor;
		public List<ITriggerArea> overlapAreas = new List<ITriggerArea>();

		/// <summary>
		/// Fires the reactor's exit for every tracked zone, then clears the list; unlike
		/// onOverlapEnded, it does not notify active zones.
		/// </summary>
		public void overlapEnded() {
			for (int i = 0; i < overlapAreas.Count; i++) {
				reactor.TriggerExit(overlapAreas[i]);
			}
			overlapAreas.Clear();
		}

		public void onOverlapStarted(ITriggerArea area) {
			overlapAreas.Add(area);
			reactor.TriggerEnter(area);
			(area as ITriggerAreaActive)?.TriggerEntered(reactor);
		}

		public void onOverlapEnded(ITriggerArea area) {
			overlapAreas.Remove(area);
			reactor.TriggerExit(area);
			(area as ITriggerAreaActive)?.TriggerExited(reactor);
		}

		/// <summary>
		/// An unusable reactor exits every zone; otherwise null or unusable zones are exited one by
		/// one, with i stepped back because each removal shifts the next zone into the current
		/// index.
		/// </summary>
		public void clean() {
			if (!reactor.IsUsable()) {
				while (overlapAreas.Count > 0)
					onOverlapEnded(overlapAreas[0]);
				return;
			}
			for (int i = 0; i < overlapAreas.Count; i++) {
				if (TriggersComparator.isNull(overlapAreas[i]) || !overlapAreas[i].IsUsable()) {
					onOverlapEnded(overlapAreas[i]);
					i--;
				}
			}
		}

		public string stringify() {
			string r = reactor.GetType().ToString();
			Component c = reactor as Component;
			if ((object)c != null)
				r += ":" + c.name;
			if (overlapAreas.Count > 0) {
				r += $"\n overlapping x{overlapAreas.Count} : ";
				foreach (var a in overlapAreas) {
					r += "\n   area:" + a;
				}
			}
			return r;
		}
	}
	public List<ComparatorArea> listeners = new List<ComparatorArea>();

	Type areaType;
	TriggersChecker owner;

	public bool isComparingType(System.Type typ) {
		return areaType == typ;
	}

	/// <summary>
	/// Unity's overloaded == reports destroyed objects as null while the reference still exists, so
	/// a destroyed component gives true; other types fall back to a plain null check.
	/// </summary>
	public static bool isNull(object instance) {
		var unityObject = instance as UnityEngine.Object;
		if ((object)unityObject != null) {
			if (unityObject == null) {
				return true;
			}

			if (unityObject is null) {
				return true;
			}
		}
		return instance == null;
	}

	public TriggersComparator(TriggersChecker checker, Type areaType) {
		owner = checker;
		this.areaType = areaType;
	}

	/// <summary>
	/// Registering the same reactor twice keeps the single existing entry.
	/// </summary>
	public void listen(ITriggerReactor listener) {
		for (int i = 0; i < listeners.Count; i++) {
			if (listeners[i].reactor == listener)
				return;
		}
		var system = new ComparatorArea() {
			reactor = listener
		};
		listeners.Add(system);
	}

	public void unlisten(ITriggerReactor listener) {
		for (int i = 0; i < listeners.Count; i++) {
			if (listeners[i].reactor == listener) {
				listeners.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Reactors are compared by reference here, and i is stepped back after each removal.
	/// </summary>
	public void clean() {
		for (int i = 0; i < listeners.Count; i++) {
			if (listeners[i].reactor == null) {
				listeners.RemoveAt(i);
				i--;
			}
		}
	}

	public void update() {
		bool verbose = owner.Verbosity;
		var others = TinyFacebook.getGroupByType(areaType);
		if (others == null) // nothing in facebook
			return;
		if (verbose) {
			Debug.Log($"({Time.frameCount}) <color=red>@ area : {this.areaType}</color> zones x{others.Count} AGAINST listeners x{listeners.Count}", this.owner);
		}
		if (others.Count <= 0) // no zones of area's type available
			return;
		for (int i = 0; i < listeners.Count; i++) {
			ComparatorArea area = listeners[i];
			if (area == null)
				continue;
			// clean runs before the box checks, so a listener skipped below still has its dead
			// zones exited.
			var reactorBox = area.reactor.getBbox();
			area.clean(); // HACK, clean here because we can use common method to check object's state (destroyed?) /!\ costs performance
			if (isNull(reactorBox))
				continue;
			if (!reactorBox.isUsable()) {
				if (verbose)
					Debug.Log("listener:" + area.reactor + " is silent, skipping", area.reactor as UnityEngine.Object);
				continue;
			}
			for (int k = 0; k < others.Count; k++) {
				// HACK have to check if null in this loop. cannot use common others.Clean() to cast on fly
				var o = others[k];
				var other = o as ITriggerArea; // can output iusable items (unity side effect category)
				if (isNull(other)) {
					if (verbose)
						Debug.Log("listener:" + area.reactor + " is silent, skipping", area.reactor as UnityEngine.Object);
					continue;
				}
				bool overlap = false;
				// An unusable zone counts as not overlapping, so a reactor inside it receives an
				// exit.
				if (other.IsUsable()) {
					overlap = other.inArea(reactorBox);
				}
				if (verbose) {
					Debug.Log($"reactorBox:{reactorBox}(usable?{reactorBox.isUsable()}) VS zone:{other}(usable?{other.IsUsable()})\tISS?<b>{overlap}</b>",other as Component);
				}
				var wasOverlapping = area.overlapAreas.Contains(other);
				// Only changes fire callbacks: in before and out now calls onOverlapEnded, while
				// out before and in now calls onOverlapStarted, so a reactor entering zone A gets
				// TriggerEnter once rather than every frame.
				if (wasOverlapping != overlap) {
					if (verbose) {
						Debug.Log($"OVERLAP.EVENT\twas?{wasOverlapping} & iss?{overlap}");
					}
					if (!wasOverlapping & overlap) {
						if (verbose)
							Debug.Log(area.reactor + " <color=green>starts</color> overlaps /w area : " + other, other as Component);
						area.onOverlapStarted(other);
					}
					else if (wasOverlapping && !overlap) {
						if (verbose)
							Debug.Log(area.reactor + " <b>ended</b> overlap /w area : " + other, other as Component);
						area.onOverlapEnded(other);
					}
				}
			}
		}
	}

	public string stringify() {
		string r = $"{areaType}> ";
		var others = TinyFacebook.getGroupByType(areaType);
		if (others == null)
			return r + "no content in facebook";
		r += $"\n[zones] x{others.Count}";
		r += $"\n[listeners] x{listeners.Count}";
		foreach (var c in listeners)
			r += "\n" + c.stringify();
		return r;
	}
}
