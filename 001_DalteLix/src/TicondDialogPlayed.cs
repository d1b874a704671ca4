using UnityEngine;

/// <summary>
/// Empty behaviour with no logic; it evaluates nothing.
/// </summary>
public class TicondDialogPlayed : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
