/*
 * Lists the upgraded powers, each tying a power flag to a tiny signature and the fossils it needs,
 * and answers queries by power. Lookups scan powersV2 and use the first entry with an equal power
 * value. PowerV2 reads unlock state from SaveViewEvents, job unlocks from GlobalGameplayFeatures
 * and collected fossils from the Encyclopedia, and stringify formats that state for display.
 */
using System.Linq;
using UnityEngine;

public class GuardianPowers : MonoBehaviour
{
    [Header("pouvoirs v2")]
    public PowerV2[] powersV2;

    public SignatureBuilding GetBuildingSignByPower(GameplayFeaturePower power)
    {
        // Returns null when no entry matches; otherwise the building comes from the entry's tiny
        // signature.
        PowerV2 rPowerV2 = getPowerDetails(power);
        if (rPowerV2 != null)
        {
            return rPowerV2.building;
        }
        return null;
    }

    public PowerV2 getPowerDetails(GameplayFeaturePower power) 
    {
        foreach (var item in powersV2)
        {
            if (item.power == power)
                return item;
        }
        return null;
    }

    public bool isAvailableForUnlock(GameplayFeaturePower power)
    {
        // An unknown power is never available; a known one defers to HasEverythingToUnlock.
        foreach (var item in powersV2)
        {
            if (item.power == power)
                return item.HasEverythingToUnlock;
        }
        return false;
    }

    [System.Serializable]
    public class PowerV2
    {
        public GameplayFeaturePower power;
        public SignatureTiny tiny;
        public SignatureFossil[] fossils;
        public SignatureBuilding building { get => tiny.building; }
        public bool IsUnlocked { get => SaveViewEvents.isPowerV2Unlocked(power); }
        public bool HasKappaUpg
        {
            get 
            {
                var jb = SignatureTiny.browse(tiny.IdentitySub);
                if (jb == null)
                    return false;

                // Flags are tested in the order umbrella, grappler, miner, diver, so a value
                // carrying several flags is judged by the first match; a value with none of them,
                // or a tiny that browse does not find, gives false.
                if (power.HasFlag(GameplayFeaturePower.powerUmbrella))
                    return jb.HasCapacityOfType<KappaToUseUmbrella2>();
                else if (power.HasFlag(GameplayFeaturePower.powerGrappler))
                    return jb.HasCapacityOfType<KappaToSwing2>();
                else if (power.HasFlag(GameplayFeaturePower.powerMiner))
                    return jb.HasCapacityOfType<KappaToMine2>();
                else if (power.HasFlag(GameplayFeaturePower.powerDiver))
                    return jb.HasCapacityOfType<KappaToDive2>();

                return false;
            }
        }

        public bool HasEverythingToUnlock 
        {
            get
            {
                bool jobUnlocked = GlobalGameplayFeatures.Instance.featsJobs.isUnlock(power);
                if (!jobUnlocked) { return false; }
                // An entry with no fossils can never be unlocked; otherwise every fossil must
                // already be in the encyclopedia.
                if (fossils.Length == 0) { return false; }

                foreach (var foss in fossils)
                {
                    if (!Encyclopedia.Instance.Contains(foss))
                        return false;
                }
                return true;
            }
        }

        public string stringify()
        {
            // Builds a multi-line report: the power, check or cross marks for the basic and
            // upgraded unlocks, whether the upgrade capacity is attached, and, while the upgrade
            // is missing, each fossil with its collected state.
            string r = string.Empty;
            r += @"power:" + power;
            var hasBase = SaveViewEvents.isPowerUnlocked(power);
            r += "\n";
            r += hasBase ? "✓" : "×";
            r += " BASIC";
            var hasV2 = SaveViewEvents.isPowerV2Unlocked(power);
            r += "\n";
            r += hasV2 ? "✓" : "×";
            r += @" UPGRADED";

            r += "\nKappaUpgraded attached? " + HasKappaUpg;

            if (!hasV2)
            {
                r += "\n" + "[fossils to find] x" + fossils.Length;

                foreach (var foss in fossils)
                {
                    if (!Encyclopedia.Instance.Contains(foss))
                        r += "\n - " + foss + " : UNKNONW";
                    else
                        r += "\n - " + foss + " : COLLECTED";
                }
            }
            return r;
        }
    }

}
