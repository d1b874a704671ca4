/*
 * Fossil buildable tied to a job tiny and a gameplay power, with checks for whether finding it
 * should unlock that power.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Lanravex/Signatures/fossil", order = 1)]
public class SignatureFossil : SignatureBuildable
{
  [Header("fossil")]
  public SignatureTiny jobPower = null;
  public GameplayFeaturePower power;



  /// <summary>
  /// True only when the fossil is in the Encyclopedia and the job for its power is still locked, so
  /// it is false once the power is unlocked.
  /// </summary>
  public bool isPrimedForUnlock()
  {
    bool isJobUnlocked = GlobalGameplayFeatures.Instance.featsJobs.isUnlock(power);
    bool containsFossil = Encyclopedia.Instance.Contains(this.Identity);
    if (!isJobUnlocked && containsFossil)
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Checks by signature, whereas isPrimedForUnlock checks by identity.
  /// </summary>
  public bool HasFossilToUnlockPower => Encyclopedia.Instance.Contains(this);
}
