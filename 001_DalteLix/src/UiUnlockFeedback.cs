/*
 * Screen feedback for unlocks that can set an icon tint before queuing. The header is shown
 * between inline sprite tags 0 and 1, and the tint is applied only when an icon is present.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiUnlockFeedback : UiScreenFeedback {
  Color currentColor = Color.white;

  public void CallUiFeedback(string header, string detail, Sprite icon, Color color) {
    currentColor = color;
    // The tint is stored on the component and read at display time, so a later call recolours
    // entries still waiting.
    CallUiFeedback(header, detail, icon);
  }

  protected override void FillData(UiScreenFeedback.FeedbackQueue item) {
    textType.text = "<sprite=0> " + item.header + " <sprite=1>";
    if (!string.IsNullOrEmpty(item.detail)) {
      textName.text = item.detail;
    } else {
      textName.text = string.Empty;
    }
    if (item.icon!=null) {
      elementSprite.sprite = item.icon;
      this.elementSprite.color = currentColor;
    } else {
      elementSprite.sprite = null;
    }
  }
}
