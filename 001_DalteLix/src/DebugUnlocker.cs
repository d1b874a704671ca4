/*
 * Static debug helpers that unlock game progression. Feature sets go through GlobalVillageFeatures
 * and GlobalGameplayFeatures, powers through SaveViewEvents, and encyclopedia entries through
 * unlockSignaturesByMeta. That helper takes every signature of a meta type from GuardianData and
 * adds each one to the Encyclopedia. Most public methods read the global singleton instances
 * directly, so those must exist when they are called. Many steps log warnings to trace what was
 * unlocked.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DebugUnlocker
{
    public static void unlockMap()
    {
        Debug.LogWarning("unlock MAP");
        SaveViewEvents.doUnlockMap();
    }
    public static void unlockVillages()
    {
        GlobalVillageFeatures.Instance.featsVillage.unlockAll();
    }
    public static void unlockExplos()
    {
        GlobalGameplayFeatures.Instance.featsExplo.unlockAll();
    }
    /// <summary>
    /// Unlocks the two return features, then every vanguardia signature, and logs how many
    /// SignatureVanguardia entries the encyclopedia holds afterwards.
    /// </summary>
    public static void unlockVanguardias()
    {
        GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.returnToVillage);
        Debug.LogWarning("unlocked: return village");

        GlobalGameplayFeatures.Instance.featsExplo.unlock(GameplayFeatureExplo.returnToExplo);
        Debug.LogWarning("unlocked: return to explo");

        unlockSignaturesByMeta(MetaType.vanguardia);
        Debug.LogWarning("unlocked: vangs x"+Encyclopedia.Instance.Count<SignatureVanguardia>());
    }
//POWERS

    public static void unlockPowerBasics()
    {
        SaveViewEvents.setPowerUnlock(GameplayFeaturePower.powerUmbrella);
        SaveViewEvents.setPowerUnlock(GameplayFeaturePower.powerMiner);
        SaveViewEvents.setPowerUnlock(GameplayFeaturePower.powerDiver);
        SaveViewEvents.setPowerUnlock(GameplayFeaturePower.powerGrappler);
    }
    /// <summary>
    /// The basic powers are unlocked first, so a single call grants both the base and the upgrade
    /// of each of the four powers.
    /// </summary>
    public static void unlockPowerUpgrades()
    {
        unlockPowerBasics();
        SaveViewEvents.setPowerUpgUnlock(GameplayFeaturePower.powerUmbrella);
        SaveViewEvents.setPowerUpgUnlock(GameplayFeaturePower.powerMiner);
        SaveViewEvents.setPowerUpgUnlock(GameplayFeaturePower.powerDiver);
        SaveViewEvents.setPowerUpgUnlock(GameplayFeaturePower.powerGrappler);
    }
    /// <summary>
    /// Collectibles here means treasures, seeds and artefacts.
    /// </summary>
    public static void unlockAllCollectibles()
    {
        unlockSignaturesByMeta(MetaType.treasure);
        unlockSignaturesByMeta(MetaType.seed);
        unlockSignaturesByMeta(MetaType.artefact);

    }
    public static void unlockAllArtefacts()
    {
        unlockSignaturesByMeta(MetaType.artefact);
    }
    public static void unlockAllVistas()
    {
        GlobalVillageFeatures.Instance.ornements.unlockAll();
    }
    public static void unlockAllFossils()
    {
        unlockSignaturesByMeta(MetaType.fossil);
    }
    public static void unlockAllTreasures()
    {
        unlockSignaturesByMeta(MetaType.treasure);
    }
    public static void unlockAllIngredients()
    {
        unlockSignaturesByMeta(MetaType.ingredient);
    }
    /// <summary>
    /// Buildables here means flowers and sculptures.
    /// </summary>
    public static void unlockAllBuildables()
    {
        unlockSignaturesByMeta(MetaType.flower);
        unlockSignaturesByMeta(MetaType.sculpture);
    }

    private static void unlockVillageFeatures()
    {
        GlobalVillageFeatures.Instance.featsVillage.unlockAll();
    }

    /// <summary>
    /// Primes every VillageOrnement value except the first in Enum.GetValues order; with five
    /// values, indices 1 to 4 are primed. It does nothing when GlobalVillageFeatures is missing.
    /// </summary>
    private static void unlockMemories()
    {
        if(GlobalVillageFeatures.Instance!=null)
        {
            System.Array vos = System.Enum.GetValues(typeof(VillageOrnement));
            for (int  i = 1; i < vos.Length; i++)
                GlobalVillageFeatures.Instance.ornements.prime((VillageOrnement)vos.GetValue(i));
        }
    }

    private static void unlockOrnements()
    {
        unlockMemories();
        //signatures
        if(GlobalVillageFeatures.Instance!=null)
        {
            System.Array vos = System.Enum.GetValues(typeof(VillageOrnement));
            // Stops at Length - 2, so both the first and the last values are skipped. With five
            // values, i runs 1 to 3 and adds garland, mobile and lamp entries suffixed "00" to
            // "02".
            for (int  i = 1; i < vos.Length-1; i++)
            {
                GlobalVillageFeatures.Instance.ornements.unlock((VillageOrnement)vos.GetValue(i));
                // One identity value is reused; meta and sub are reassigned before each add.
                TinyIdentity ornementID = default;
                    ornementID.meta = MetaType.ornament;
                    ornementID.sub = "garland-"+(i-1).ToString("00");
                    Encyclopedia.Instance.AddItemByIdendity(ornementID);
                    ornementID.meta = MetaType.ornament;
                    ornementID.sub = "mobile-"+(i-1).ToString("00");
                    Encyclopedia.Instance.AddItemByIdendity(ornementID);
                    ornementID.meta = MetaType.ornament;
                    ornementID.sub = "lamp-"+(i-1).ToString("00");
                    Encyclopedia.Instance.AddItemByIdendity(ornementID);
            }
        }
    }

    /// <summary>
    /// Uses the guardian landlords when GuardianData exists; otherwise it falls back to adding
    /// every tiny signature.
    /// </summary>
    public static void unlockLanravex()
    {
        if(GuardianData.Instance!=null)
        {
            GuardianData.Instance.landlords.apply();
        }
        else
        {
            Debug.LogWarning("unlock book of merlie : warning edge cases");
            unlockSignaturesByMeta(MetaType.tiny);
        }
    }

    public static void unlockRandomMerlie()
    {
        if(GuardianData.Instance!=null)
        {
            // Draws random book entries until one is not yet in the encyclopedia, giving up once
            // this counter reaches zero. Only a draw found while attempts remain is added.
            int unblock = 99;
            SignatureEncyclopedia sig = null;
            do
            {
                sig = GuardianData.Instance.landlords.browseBookRandom() as SignatureEncyclopedia;
                unblock--;
            }
            while(Encyclopedia.Instance.Contains(sig) && unblock>0);

            if(unblock>0)
            {
                Debug.LogWarning("unlocking -random- :"+sig, sig);
                Encyclopedia.Instance.AddItem(sig);
            }
        }
        else
        {
            Debug.LogWarning("unlock book of merlie : warning edge cases");
            unlockSignaturesByMeta(MetaType.tiny);
        }
    }

    public static void unlockNextLantern()
    {
        // Advances the lantern step by one and logs the resulting count.
        GlobalVillageFeatures.Instance.incrLanternStep();
        Debug.LogWarning("+inc lantern step | new count: "+GlobalVillageFeatures.Instance.lanternCount);
    }

    private static void unlockSignaturesByMeta(MetaType meta)
    {
        // An empty list logs a warning and returns. With no Encyclopedia instance, the
        // null-conditional add skips each signature, even though the count is still logged.
        List<SignatureEncyclopedia> sigs =  GuardianData.browseSignaturesOfMeta(meta);
        if(sigs.Count<=0)
        {
            Debug.LogWarning("no signature to inject ? for meta : "+meta );
            return;
        }
        Debug.LogWarning("debug:unlocking all meta : "+meta+" x"+sigs.Count);
        foreach(SignatureEncyclopedia sig in sigs)
            Encyclopedia.Instance?.AddItem(sig);
    }
}
