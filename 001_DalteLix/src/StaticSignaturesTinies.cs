using UnityEngine;

public class StaticSignaturesTinies
{
    // just like LeValleyStatics, most of Tinies have a constant SubUID
    // such as P.A.R.C.E.L, Face team, etc..
    public const string id_active = "active";
    public const string id_sage = "job/sage";
    public const string id_detective = "job/detective";
    public const string id_archi = "job/archi";
    public const string id_carto = "carto";
    public const string id_cook = "job/cook";
    public const string id_inventor = "inventor";
    public const string id_designer = "designer";
    public const string id_grappler = "job/grappler";
    public const string id_diver = "job/diver";
    public const string id_miner = "job/miner";
    public const string id_umbrella = "job/umbrella";
    public const string id_lucolier = "job/lucolier";

    /// <summary>
    /// find FIRST Merlie with that -partial- job path
    /// maybe that should be more consistent
    /// </summary>
    public static string filterBindJob(string partialJobPath)
    {
        // Takes the first tiny signature in browse order whose sub ends with the path, so "cook"
        // finds "job/cook". Returns an empty string, not null, when nothing matches.
        foreach (SignatureEncyclopedia sign in GuardianData.browseSignaturesOfMeta(MetaType.tiny))
        {
            if (sign.IdentitySub.EndsWith(partialJobPath))
            {
                return sign.IdentitySub;
            }
        }
        return string.Empty;
    }
}
