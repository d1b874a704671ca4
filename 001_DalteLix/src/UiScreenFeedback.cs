/*
 * Base for queued on-screen notices, shown one at a time. CallUiFeedback appends an entry and,
 * when no coroutine is running, shows the canvas and starts unpileQueue. For the head entry,
 * unpileQueue waits a frame, lets the subclass fill the widgets through FillData, and drives the
 * animator's fade speeds and "visible" flag from animData. It waits through fade-in plus display
 * and then fade-out, and removes the entry. Once the queue is empty it clears token and hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public abstract class UiScreenFeedback : TinyObjectUiCanvas {
  public TextMeshProUGUI textType;
  public TextMeshProUGUI textName;
  public Image elementSprite;
  public Animator animator;

  public struct FeedbackQueue {
    public SignatureEncyclopedia signature;
    public string header;
    public string detail;
    public Sprite icon;
  }
  List<FeedbackQueue> queue = new();
  [SerializeField] AnimData_DiscoveryFeedback animData;
  Coroutine token;

  protected abstract void FillData(FeedbackQueue item);

  protected override bool isVerbose() =>
  base.isVerbose()
  ||Terbosity.IsToggled(TerbositySection.menuing);

  public virtual void CallUiFeedback(string _header, string _detail, Sprite _icon) {
    queue.Add(new FeedbackQueue{
        header = _header,
        detail = _detail,
        icon = _icon,
    });
    // A non-null token means a run is already draining, so new entries just wait in the list.
    if (token==null) {
      show();
      token = StartCoroutine(unpileQueue());
    }
  }

  protected override void onDisabled(){
    base.onDisabled();
    if (token!=null){
        // Disabling mid-run is only logged here; the queue and token stay as they are.
        Debug.LogError($"token.active: don't demat before dunqueueing is done",this);
    }
  }

  IEnumerator unpileQueue(){
    yield return null;
    while (queue.Count>0) {
      FeedbackQueue item = queue[0];

      FillData(item);

      // Speed is the inverse of the duration: a 0.5 s fade-in gives speed 2.
      animator.SetFloat("fadeInSpeed", 1f/animData.FadeInDuration);
      animator.SetBool("visible", true);
      yield return new WaitForSeconds(animData.FadeInDuration+animData.DisplayDuration);
      animator.SetFloat("fadeOutSpeed", 1f/animData.FadeOutDuration);
      animator.SetBool("visible", false);
      yield return new WaitForSeconds(animData.FadeOutDuration);

      // Remove matches structs by value, and queue[0] is the first match, so the head entry is
      // dropped.
      queue.Remove(item);
    }
    token = null;
    hide();
  }
}
