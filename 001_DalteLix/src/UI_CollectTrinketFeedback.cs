/*
 * Pooled list of collected encyclopedia items. OnNewItemCollected shows the canvas, takes a row
 * from the factory, parents it into the container, fills it, plays its entry animation and records
 * it with displayTime. optiUpdate is subscribed only while the canvas is visible; it counts down
 * each entry and removes expired ones. An expired row is then hidden by rewinding its entry
 * animation and playing the squish, and is finally unparented and returned to the factory. Recycle
 * resets both animators and deactivates the row.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DalteLix.Anify;
using DalteLix.Factory;
using TMPro;
using UnityEngine.Timeline;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
public class CollectFeedbackItem:TinyObjectUi,IProduct {
  public Image icon;
  public TextMeshProUGUI label_name;
  public TextMeshProUGUI label_quantity;

  [SerializeReference,SerializeField,SubclassSelector] UniversalAnimator uAnimator;
  [SerializeReference,SerializeField,SubclassSelector] UniversalAnimator uSquishAnimator;

  protected override bool isVerbose() =>
  base.isVerbose()
  ||Terbosity.IsToggled(TerbositySection.menuing)&&Terbosity.IsToggled(TerbositySection.encylo);


  void IProduct.Initialize(){
    gameObject.SetActive(true);
  }

  void IProduct.Recycle(){
    // Animators are reset so a reused row starts from its initial pose.
    uAnimator.Reset();
    uSquishAnimator.Reset();
    gameObject.SetActive(false);
  }

  public void SetData(SignatureEncyclopedia signature){
    icon.sprite = signature.ui.iconFocus;
    label_name.text = signature.ui.DisplayNameLocalized;
    EncyclopedicData encyEntry = SaveViewEncyclopedia.GetData(signature.Identity);
    // The object cast lets both branches share one type; output is "3 / 5", or "-- / 5" without an
    // entry.
    label_quantity.text = $"{(encyEntry!=null ? (object)encyEntry.quantity : "--")} / {signature.unlockQuantity}";
  }

  public void Show(){
    uAnimator.Play();
  }

  public void Hide(Action callback){
    HideAsync(callback).Forget();
  }
  async UniTaskVoid HideAsync(Action callback){
    // The destroy token cancels the awaits if the row is destroyed mid-animation.
    await uAnimator.RewindAsync(destroyCancellationToken);
    await uSquishAnimator.PlayAsync(destroyCancellationToken);
    callback?.Invoke();
  }
}

public class CollectTrinketFeedback:TinyObjectUiCanvas {
  [SerializeField] RectTransform container;
  [SerializeField] CollectFeedbackItem prefab;
  Factory<CollectFeedbackItem> itemFactory;
  List<(CollectFeedbackItem trinket,float time)> items = new();

  [Tooltip("Temps d'affichage d'un élément")]
  public float displayTime = 3f;

  protected override bool isVerbose() =>
  base.isVerbose()
  ||Terbosity.IsToggled(TerbositySection.encylo)
  ||Terbosity.IsToggled(TerbositySection.menuing);

  protected override void uiCreate(){
    base.uiCreate();
    itemFactory = new GameObjectFactory<CollectFeedbackItem>(prefab);
  }

  protected override void onDestroy(){
    base.onDestroy();
    itemFactory.Dispose();
  }

  public void OnNewItemCollected(SignatureEncyclopedia signature){
    show();
    CollectFeedbackItem item = itemFactory.GetProduct();
    item.transform.SetParent(container,false);
    item.SetData(signature);
    item.Show();
    items.Add(new(item,displayTime));
  }

  protected override void optiUpdate(){
    base.optiUpdate();
    // Iterating backwards keeps RemoveAt from skipping the next entry.
    for (int i = items.Count-1; i >= 0; i--) {
      CollectFeedbackItem trinketItem = items[i].trinket;
      float time = items[i].time;
      time-=Time.deltaTime;
      // Tuples are values, so the decreased time must be written back into the list.
      items[i] = new (trinketItem,time);
      if (time<=0f){
        // The entry is removed before hiding so the next frame cannot start a second hide.
        items.RemoveAt(i);
        trinketItem.Hide(()=>{
          // The row is returned to the pool only after its hide animation ends.
          trinketItem.transform.SetParent(null,false);
          itemFactory.Recycle(trinketItem);
        });
      }
    }
  }

  protected override void applyVisiblity(bool visible){
    base.applyVisiblity(visible);
    if (visible){
      // Per-frame countdown only runs while the canvas is visible.
      optin_update();
    } else {
      optout_update();
    }
  }
}
