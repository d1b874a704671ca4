/*
 * Random-pool signature for village ornaments. The base pool builds a variant subpath and the
 * ornament factory extracts the matching object from it. The ornamentsSignatures and uiBgColors
 * arrays use the same variant index. The ornament type is read from the suffix of the asset name.
 */
using System;
using DalteLix.Factory;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Signatures/ornaments", order = 1)]
public class SignatureOrnament : SignatureRandomPool
{
    [Serializable]
    public enum OrnamentType
    {
        none, mobiles, garlands, lamps
    }
    public OrnamentType OrnementType
    {
        get
        {
            // Returns the first enum value whose name ends the asset name, checked in declaration
            // order. For example, an asset named "village_lamps" gives lamps. It logs an error and
            // returns none when no suffix matches.
            foreach (OrnamentType ot in Enum.GetValues(typeof(SignatureOrnament.OrnamentType)))
                if (name.EndsWith(ot.ToString()))
                    return ot;
            Debug.LogError("none ornement type ??");
            return OrnamentType.none;
        }
    }
    public bool match(OrnamentType ot)
    {
        return name.EndsWith(ot.ToString());
    }

    [Localization(TiniesLanguages.SheetIdentity.ui)]
    public string localization_uid;
    public SignatureEncyclopedia[] ornamentsSignatures;
    public Color[] uiBgColors;

    

    public override IFactoryRandomPoolObject extractRandom()
    {
        // variant name
        string variantPath = getSubPathForRandomVariant();
        return FactoryOrnament.get().extract(variantPath);
    }
    public override IFactoryRandomPoolObject extractSpecific(int index)
    {
        return FactoryOrnament.get().extract(getSubPathForVariant(index));
    }

    /// <summary>
    /// variantIndex must be within the ornamentsSignatures bounds. The icon comes from the fallback
    /// chain in getDefaultIcon.
    /// </summary>
    public Sprite getIconForVariant(int variantIndex)
    {
        return ornamentsSignatures[variantIndex].ui.getDefaultIcon();
    }

    public Color getUIBgColorForVariant(int variantIndex)
    {
        return uiBgColors[variantIndex];
    }
    public SignatureEncyclopedia getEncycloSignatureForVariant(int variantIndex)
    {
        return ornamentsSignatures[variantIndex];
    }


    
    /// <summary>
    /// debug the Flag Enum
    /// </summary>
    public static void logFlag(VillageOrnement o)
    {
        string setName = typeof(VillageOrnement).ToString()+":";
        for(int e=0; e<Enum.GetValues(typeof(VillageOrnement)).Length; e++)
        {
            // Tests bits 1<<0 up to 1<<(n-1), where n is the number of declared VillageOrnement
            // values. Each set flag is appended after a comma, so the output reads
            // "VillageOrnement:,a,b".
            var enumValue = (VillageOrnement)(1<<e);
            if(o.HasFlag(enumValue))
                setName += $",{enumValue.ToString()}";
        }

        Debug.Log(setName);
    }
}
