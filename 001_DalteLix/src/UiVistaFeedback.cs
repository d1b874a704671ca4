/*
 * Screen feedback for vistas: CallDisplay stores a tint and queues the header with an empty detail
 * and no icon. FillData frames the header with inline sprite tags and tints only a present icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiVistaFeedback : UiScreenFeedback
{
  Color currentColor = Color.white;
  public void CallDisplay(string header, Color color)
  {
    currentColor = color;
    // Passing a null icon means FillData clears the sprite and skips the tint.
    CallUiFeedback(header, "", null);
  }

  protected override void FillData(UiScreenFeedback.FeedbackQueue item)
  {
    textType.text="<sprite=0> " +item.header +" <sprite=1>";
    if (!string.IsNullOrEmpty(item.detail))
    {
      textName.text=item.detail;
    }
    else
    {
      textName.text=string.Empty;
    }
    if (item.icon!=null)
    {
      elementSprite.sprite = item.icon;
      elementSprite.color = currentColor;
    }
    else
    {
      elementSprite.sprite = null;
    }
  }
}
