/*
 * Handles string animation events; "reveal" only logs a deprecation error.
 */
using UnityEngine;

public class EanimHome : MonoBehaviour {

	public void eanimEvent(string uid) {
		if (uid == "reveal") Debug.LogError("deprecated");
	}
}
