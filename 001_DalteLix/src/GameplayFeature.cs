/*
 * Maps each job power flag to the keys other systems use: a tiny identity path, a tiny or building
 * signature, and a kappa type name. The extensions read unlock state from GlobalGameplayFeatures,
 * which owns three flag sets and hooks their onUnlocked events to mark the save dirty. For
 * upgrades it also runs UpgradeKappa on every power bit in the unlocked value. Converters lead
 * from a power to its identity, signature or live tiny, and back from a tiny's signature to its
 * power.
 */
using System;
using UnityEngine;
using fwp.save;

public static class GameplayFeatureExtensions
{
    public static GameplayFeaturePower[] powers
    {
        get
        {
            // Each read builds a separate array.
            return new GameplayFeaturePower[]
            {
                GameplayFeaturePower.powerDiver,
                GameplayFeaturePower.powerGrappler,
                GameplayFeaturePower.powerMiner,
                GameplayFeaturePower.powerUmbrella,

            };
        }
    }

    public static bool IsUnlocked(this GameplayFeaturePower power) { return GlobalGameplayFeatures.Instance.featsJobs.isUnlock(power); }
    public static bool IsUpgradedUnlocked(this GameplayFeaturePower power) { return GlobalGameplayFeatures.Instance.featsJobsUpgraded.isUnlock(power); }

    public static void UpgradeKappa(this GameplayFeaturePower feature)
    {
        // The tiny is found through the power's identity string; when browse finds none, the
        // upgrade stops with a warning.
        BrainCritterTiny tiny = feature.GetTinyAssociatedTo();
        if (tiny == null)
        {
            Debug.LogWarning("/? can't locate tiny to upgrade power:" + feature);
            return;
        }

        // The command picks the tiny by direct reference and names the kappa by the full type name
        // from ToKappa.
        new TicoutUpgradeKappa()
        {
            brain=new BrainSelector()
            {
                selector = BrainSelector.SelectorType.ByReference,
                reference=tiny,
            },
            kappaToUpgrade = feature.ToKappa(),
        }
        .Execute();
    }

    public static GameplayFeaturePower GetPowerByTiny(this BrainCritterTiny tiny)
    {
        // Returns the first power whose signature matches. none is skipped because ToTinySignature
        // would throw on it.
        foreach (GameplayFeaturePower val in Enum.GetValues(typeof(GameplayFeaturePower)))
        {
            if (val == GameplayFeaturePower.none) continue;
            if (val.ToTinySignature().compare(tiny.signature))
                return val;
        }

        return GameplayFeaturePower.none;
    }

    public static BrainCritterTiny GetTinyAssociatedTo(this GameplayFeaturePower feature)
    {
        return SignatureTiny.browse(feature.ToTinyIdentity());
    }
    public static SignatureTiny ToTinySignature(this GameplayFeaturePower feature)
    {
        return SignatureTiny.GetDataBySub(feature.ToTinyIdentity());
    }
    public static SignatureBuilding ToBuildingSignature(this GameplayFeaturePower feature)
    {
        return SignatureBuilding.getSignPower(feature);
    }
    public static string ToTinyIdentity(this GameplayFeaturePower feature)
    {
        // Checks run in fixed order and return on the first hit, so diver|miner maps to
        // "job/diver"; a value with none of the four bits throws.
        if (feature.HasFlag(GameplayFeaturePower.powerDiver)) return "job/diver";
        if (feature.HasFlag(GameplayFeaturePower.powerGrappler)) return "job/grappler";
        if (feature.HasFlag(GameplayFeaturePower.powerMiner)) return "job/miner";
        if (feature.HasFlag(GameplayFeaturePower.powerUmbrella)) return "job/umbrella";

        throw new System.NotSupportedException("ToTinyIdentity : bitmask issue with value : " + feature + ", should have only one");
    }
    public static string ToKappa(this GameplayFeaturePower feature)
    {
        System.Type type = null;

        // Unlike ToTinyIdentity, later checks overwrite earlier ones, so diver|miner ends on
        // KappaToThrowBoomerang.
        if (feature.HasFlag(GameplayFeaturePower.powerDiver)) type = typeof(KappaToDive);
        if (feature.HasFlag(GameplayFeaturePower.powerGrappler)) type = typeof(KappaToSwing);
        if (feature.HasFlag(GameplayFeaturePower.powerMiner)) type = typeof(KappaToThrowBoomerang);
        if (feature.HasFlag(GameplayFeaturePower.powerUmbrella)) type = typeof(KappaToUseUmbrella);

        // Concatenating with an empty string yields Type.ToString(), the namespace-qualified type
        // name.
        if (type != null) return type + "";

        throw new System.NotSupportedException("ToKappa : bitmask issue with value : " + feature + ", should have only one");
    }

    public static GameplayFeaturePower CastToPower(this string powerStr)
    {
        // Matching is a case-insensitive suffix test, so "Miner" finds powerMiner; the first name
        // in GetNames order wins, and null input throws here.
        string low = powerStr.ToLower();
        string[] names = System.Enum.GetNames(typeof(GameplayFeaturePower));
        for (int i = 0; i < names.Length; i++)
        {
            string name = names[i];
            if (name.ToLower().EndsWith(low))
                return (GameplayFeaturePower)(System.Enum.Parse(typeof(GameplayFeaturePower), name));
        }
        return GameplayFeaturePower.none;
    }
    public static int CastToInt(GameplayFeaturePower pwr)
    {
        var values = System.Enum.GetValues(typeof(GameplayFeaturePower));
        for (int i = 0; i < values.Length; i++)
        {
            // Returns the value's position in GetValues order, not its numeric value; -1 when pwr
            // is not a defined member.
            if ((int)(values.GetValue(i)) == (int)pwr) return i;
        }
        return -1;
    }
}

[Serializable]
public class GlobalGameplayFeatures : GlobalFeature
{
    public static GlobalGameplayFeatures Instance
    {
        // Resolved through the save dispatcher on every access rather than cached here.
        get => SaveDispatcher.Fetch<GlobalGameplayFeatures>();
    }

    public override void initMissingData()
    {
        // Only absent containers are created, so loaded unlock state is kept.
        if (featsExplo == null)
        {
            featsExplo = new EnumFlagUnlock<GameplayFeatureExplo>();
        }

        if (featsJobs == null)
        {
            featsJobs = new EnumFlagUnlock<GameplayFeaturePower>();
        }

        if (featsJobsUpgraded == null)
        {
            featsJobsUpgraded = new EnumFlagUnlock<GameplayFeaturePower>();
        }

        featsJobs.onUnlocked += (GameplayFeaturePower v) => { setDirty("job:" + v); };
        featsJobsUpgraded.onUnlocked += (GameplayFeaturePower v) =>
        {
            var pows = System.Enum.GetValues(typeof(GameplayFeaturePower));

            // Splits a combined upgrade value into single power bits, so each tiny's kappa is
            // upgraded and marked dirty separately.
            foreach (GameplayFeaturePower feat in pows)
            {
                if (feat == GameplayFeaturePower.none) continue;
                if (!v.HasFlag(feat)) continue;

                feat.UpgradeKappa();

                setDirty("jobUpg:" + feat);
            }
        };
        featsExplo.onUnlocked += (GameplayFeatureExplo v) => { setDirty("explo"); };
    }

    //refactoring : every enum bit is on its own type
    public EnumFlagUnlock<GameplayFeaturePower> featsJobs; //maybes unlockable by other means than trial&error
    public EnumFlagUnlock<GameplayFeaturePower> featsJobsUpgraded;
    public EnumFlagUnlock<GameplayFeatureExplo> featsExplo;

    public bool tuto_death;

    public override void resetData()
    {
        // Clears the masks in place; handlers attached to the containers stay.
        featsExplo.reset();
        featsJobs.reset();
        featsJobsUpgraded.reset();
    }

    public override string stringify()
    {
        string res = base.stringify() + "\ntuto.death?" + tuto_death;
        res += "\n" + featsJobs.stringify();
        res += "\n" + featsJobsUpgraded.stringify();
        res += "\n" + featsExplo.stringify();
        return res;
    }
}
