/*
 * Sets the first child text label and tints the first child Image red when state is true, white
 * otherwise.
 */
using System.Diagnostics.Contracts;
using DalteLix.UIComponent;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiControllerButton : UIComponent {
	public override void Init() {
        base.Init();
    }

	public void setLabel(string label) {
		GetComponentInChildren<TextMeshProUGUI>().SetText( label );
    }

	public void setState(bool state) {
		GetComponentInChildren<Image>().color = state ? Color.red : Color.white;
	}
}
