using UnityEngine;

/// <summary>
/// Holds a default reference only; it has no behavior.
/// </summary>
public class PopcornReceiver : MonoBehaviour
{
	// just here to save a default reference...
} // PopcornReceiver
