/*
 * Asset that holds one sprite per face button, exposed through read-only properties so that only
 * serialized data sets them; InputDisplayer loads one per platform.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/InputSprites", order = 1)]
public class InputSprites : ScriptableObject {
	[SerializeField]
	private Sprite _padSouth;
	[SerializeField]
	private Sprite _padEast;
	[SerializeField]
	private Sprite _padNorth;
	[SerializeField]
	private Sprite _padWest;
	
	public Sprite padSouth {
		get {
			return _padSouth;
		}
	}
	public Sprite padEast {
		get {
			return _padEast;
		}
	}
	public Sprite padNorth {
		get {
			return _padNorth;
		}
	}
	public Sprite padWest {
		get {
			return _padWest;
		}
	}
}
