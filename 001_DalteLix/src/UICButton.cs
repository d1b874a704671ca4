/*
 * Button component with a localized label. During validation it picks up a child
 * TiniesLocalizationStatic when none is assigned and marks itself dirty. It refreshes that label
 * on every enable.
 */
using UnityEngine;
using DalteLix.UIComponent;
using TMPro;

public class UICButton : DalteLix.UIComponent.UIComponent {

  [SerializeField] TiniesLocalizationStatic loca;

  protected override void validate(){
    base.validate();
    if (loca==null){
      loca = GetComponentInChildren<TiniesLocalizationStatic>();
      // Marks the object dirty so the newly found reference is kept.
      setDirty();
    }
  }

  public override void Enable(){
    base.Enable();
    loca?.Refresh();
  }
}
