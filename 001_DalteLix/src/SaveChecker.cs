/*
 * On build, looks for a sibling iSaveCheckerReactor and calls checkDisable if the disabled
 * conditions hold, or else checkDestroy if the destroyed conditions hold, so disabled wins when
 * both pass. It then removes itself, unless no reactor was found.
 */
using UnityEngine;

public class SaveChecker : TiniesAtom
{
  public SaveCheckerState disabled;
  public SaveCheckerState destroyed;

  protected override void build()
  {
    base.build();
    evaluate();
  }

  void evaluate()
  {
    var checkerReactor = GetComponent<iSaveCheckerReactor>();
    if (checkerReactor == null)
    {
      Debug.LogWarning("no candidate for save checker", this);
      return;
    }
    else
    {
      if (disabled.evaluate())
      {
        checkerReactor.checkDisable();
      }
      else if (destroyed.evaluate())
      {
        checkerReactor.checkDestroy();
      }
    }

    GameObject.Destroy(this);
  }
}
