/*
 * Screen feedback that formats a header as "- header -" and shows the detail and icon, clearing
 * either when missing. CallUiFeedback only forwards to the base queue.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiArtefactFeedback:UiScreenFeedback
{
  public override void CallUiFeedback(string header, string detail, Sprite icon)
  {
    base.CallUiFeedback(header,detail,icon);
  }


  protected override void FillData(UiScreenFeedback.FeedbackQueue item)
  {
    // Header "Relic" becomes "- Relic -".
    textType.text="- "+item.header +" -";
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
    }
    else
    {
      elementSprite.sprite = null;
    }
  }
}
