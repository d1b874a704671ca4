/*
 * Delays setup until a save exists. If the active save's serial version is older than
 * injectSerialVersion, it applies each catalog preset in order, stamps the new version and saves,
 * so later runs skip it.
 */
using System.Collections;
using UnityEngine;

public class SaveInjector : TiniesObject
{

  public uint injectSerialVersion;
  public CatalogPreset[] catalogs;

  protected override IEnumerator execDelayedSetup()
  {
    yield return new UnityEngine.WaitUntil(() => SaveMgr.HasSave);
    yield return base.execDelayedSetup();
  }

  protected override void setupDelayed()
  {
    base.setupDelayed();
    if (SaveMgr.SaveActive.IsSerialVersionOlder(injectSerialVersion))
    {
      foreach (var cat in this.catalogs)
      {
        cat.apply();
      }
      SaveMgr.SaveActive.SerialVersion = injectSerialVersion;
      SaveMgr.SaveActive.trySave();
    }
  }
}
