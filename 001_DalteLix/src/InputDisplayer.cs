/*
 * Maps the four face buttons to sprites from an InputSprites asset. The asset is chosen once, in
 * the static constructor, by platform: the Switch set on Switch and the default set everywhere
 * else.
 */
using System;
using UnityEngine;

public static class InputDisplayer {

	private static readonly InputSprites sprites;

	static InputDisplayer() {
		if(Application.platform == RuntimePlatform.Switch) {
			sprites = Resources.Load<InputSprites>("inputs/Switch");
		}
		else {
			sprites = Resources.Load<InputSprites>("inputs/Default");
		}
	}

	public static Sprite GetSpriteFor(InputButtons button) {
		// Any button other than the four face buttons throws ArgumentOutOfRangeException.
		return button switch
        {
			InputButtons.PAD_SOUTH => sprites.padSouth,
			InputButtons.PAD_EAST => sprites.padEast,
			InputButtons.PAD_NORTH => sprites.padNorth,
			InputButtons.PAD_WEST => sprites.padWest,
			_ => throw new ArgumentOutOfRangeException(nameof(button)),
		};
	}
}
