/*
 * Converts the power to its tiny signature and puts the localized description and the unlock icon
 * into the prompt_powers hint. onDone is passed to OpenValid, so completion waits for that prompt.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
[Serializable]
public class TicoutCallFeedbackPower : Ticout
{
	public GameplayFeaturePower _power;
	public override void Execute (Action onDone)
	{
		feedbackValid (onDone);
	}

	void feedbackDiscover(Action onDone){
		CommonUiMgr.instance.discoveryFeedback.callPowerDiscovery (_power);
		onDone?.Invoke ();
    }
	void feedbackValid(Action onDone){
		var tinySignature = _power.ToTinySignature ();
		string message = tinySignature.ui.DescriptionLocalized;
		Sprite sprite = tinySignature.fb_unlock_power_icon;
        var prompt = CommonUiMgr.instance.hints.getHint("prompt_powers");
        prompt.feed(message, sprite);
		prompt.OpenValid (onDone);
	}
}
