using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Save/new selector list", order = 1)]
public class DataSelectorList : TiniesScriptable
{
  public ScriptableObject[] items;

  /// <summary>
  /// Entries not implementing iSelectorItem are nulled on validate, so consumers must still skip
  /// null slots.
  /// </summary>
  protected override void reactValidate(bool force = false)
  {
    base.reactValidate(force);
    for(int i = 0; i < items.Length; i++)
    {
      if(!(items[i] is iSelectorItem))
      {
        Debug.LogWarning("can't add " + items[i] + " it must be compatible with interface iSelectorItem");
        items[i] = null; // force screen because it means Unity/Editor would have serialized an entry where entry is not a iSelectorItem engine-friendly subscriber
      }
    }
  }
}
