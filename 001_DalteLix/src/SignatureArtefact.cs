/*
 * Artefact signature that warns when it lists itself as a dependency, plus a static helper that
 * extracts an artefact by uid through the artefact factory.
 */
using fwp.industries;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/artefact",order = 1)]
public class SignatureArtefact : SignatureEncyclopedia
{
  protected override void reactValidate(bool force = false)
  {
    base.reactValidate(force);
    // A self entry in unlockedItems would make unlocking add this same signature again.
    if(hasDependency(this))
    { 
      Debug.LogWarning("can't point to itself ; nonsense & stack overflow"); 
    }
  }

  public static iTiniesFactoryObject extract(string uid)
  {
    return FactoriesMgr.getFactory<FactoryArtefact>().extract(uid);
  }
}
