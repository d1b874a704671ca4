/*
 * Screen feedback for map reveals. Its overload stores a colour, queues the header with an empty
 * detail and no icon, and plays a village jingle. The header is shown between inline sprite tags 0
 * and 1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class UiMapRevealFeedback : UiScreenFeedback {
  Color currentColor = Color.white;
  public void CallUiFeedback(string header, Color color) {
    currentColor = color;
    // The icon passed is null, so FillData clears the sprite and leaves its colour unchanged.
    CallUiFeedback(header, string.Empty, null);
    FmodWrapper.sfx_jingles_village_feature();
  }

  protected override void FillData(UiScreenFeedback.FeedbackQueue item) {
    textType.text = "<sprite=0> "+item.header +" <sprite=1>";

    if (!string.IsNullOrEmpty(item.detail)) {
      textName.text=item.detail;
    } else {
      textName.text=string.Empty;
    }
    if (item.icon != null) {
      elementSprite.sprite = item.icon;
      // currentColor is read when the item is shown, not when it was queued.
      this.elementSprite.color = currentColor;
    } else {
      elementSprite.sprite=null;
    }

  }
}
