/*
 * The condition is true once one listed signature meets all of these: it is in the encyclopedia,
 * it is a fossil signature, and its job power matches a guardian power whose IsUnlocked is false.
 */
using DalteLix.Singleton;
using DalteLix.Tico;
using UnityEngine;

[System.Serializable]
public class Ticond_PowerUpgradeAvailable : Ticond
{
    public SignatureEncyclopedia[] signatures;

    protected sealed override bool Satisfied()
    {
        foreach(SignatureEncyclopedia signature in signatures)
        {
            bool found = Encyclopedia.Instance.Contains(signature);

            // bidouille
            SignatureFossil sgntrFssl = (signature as SignatureFossil);

            bool powerMaxed = false;

            if(found && sgntrFssl != null)
            {
                // grab the power to verify whether it has been maxed out or not
                foreach(GuardianPowers.PowerV2 power in GuardianData.Instance.powers.powersV2)
                {
                    // Only the first matching power is read. With no match, powerMaxed stays
                    // false.
                    if(power.tiny == sgntrFssl.jobPower)
                    {
                        powerMaxed = !power.IsUnlocked;
                        break;
                    }
                }

                if(powerMaxed) return true;
            }
        }

        return false;
    }

}
