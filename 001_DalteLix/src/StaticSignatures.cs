using UnityEngine;

public class StaticSignatures
{
    // to avoid a shit ton of static declaration everywhere..
    // a solution was to group teams list of string UID/sub
    // as for now, i'll let it be done once by hand.. we dont want to get lost in complexity

    public StaticSignatures()
    {

    }

    /// <summary>
    /// current grouped team ready for exploration
    /// </summary>
    public static string[] teamJobsExplo = new string[] {
        // schwounto is missing because he s not finished yet
        StaticSignaturesTinies.id_lucolier, StaticSignaturesTinies.id_diver, StaticSignaturesTinies.id_grappler, StaticSignaturesTinies.id_miner, StaticSignaturesTinies.id_umbrella,
        // missing dejawriff because he may be only a village guest
        // youssoupha is active
    };
    
    /// <summary>
    /// These arrays are public static and not readonly, so any change to them is seen by every
    /// reader.
    /// </summary>
    public static string[] teamAdventurers = new string[] {
        StaticSignaturesTinies.id_carto, StaticSignaturesTinies.id_archi, StaticSignaturesTinies.id_sage
    };
    
    /// <summary>
    /// This and the roadster lists each hold only the active sub.
    /// </summary>
    public static string[] teamGameDefault = new string[] {
        StaticSignaturesTinies.id_active
    };

    public static string[] roadsterVillage = new string[] {
        StaticSignaturesTinies.id_active
    };

    public static string[] roadsterIncarnation = new string[] {
        StaticSignaturesTinies.id_active
    };
}
