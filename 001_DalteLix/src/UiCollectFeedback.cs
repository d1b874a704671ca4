/*
 * Screen feedback for collected items that can append a progress count to the detail before
 * queuing. Display formatting matches the artefact feedback: header framed by dashes, and detail
 * and icon cleared when missing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiCollectFeedback:UiScreenFeedback
{
  public void CallDisplay(string header, string detail, int cnt, int total, Sprite icon)
  {
    // Detail "Shell" with cnt 2 and total 5 becomes "Shell 2/5"; a total of 1 or less shows the
    // detail alone.
    if (total>1)
    {
      CallUiFeedback(header, detail+" "+cnt.ToString()+"/"+total.ToString(), icon);
    }
    else
    {
      CallUiFeedback(header, detail, icon);
    }
  }

  public override void CallUiFeedback(string header, string detail, Sprite icon)
  {
    base.CallUiFeedback(header, detail, icon);
  }


  protected override void FillData(UiScreenFeedback.FeedbackQueue item)
  {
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
