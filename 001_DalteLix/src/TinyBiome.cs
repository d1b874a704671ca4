using UnityEngine;

/// <summary>
/// Zoomap purpose for GCZOM files, found on /Database/GameCore/
/// aqua1,aqua2,canopy,desert,forest,junkyard,ruins,swamp,village
/// They will be displayed within a BIOME zoom frame
/// Unknow will be used for PLAYGROND, ABYSS, and alltimes files (ONLINE_SUPPLIES, HoundCity,  CROWN_CASTLE,  Bunker_street_preview, ...)
/// Biome 2 : Canopy
/// Biome 3 : Desert
/// Biome 4 : Swamp
/// Biome 5 : Abyss
/// Biome 6 : Junkyard
/// Biome 7 : Ruins
/// Biome 8 : Village
/// </summary>
public enum TinyBiome
{
    /// <summary>
    /// Values are implicit with none at 0, so canopy is 2 and village is 8, as numbered in the
    /// summary. Inserting a member shifts every later number.
    /// </summary>
    none,
    forest,
    // tutovillage while packed basically
    canopy,
    desert,
    // Antenna1 is the weirdo
    swamp,
    abyss,
    junkyard,
    // Dignitary Praise is only above statue (brass) and is the only time the ruins map-zoom image is desplayed.
    // getting out of the statue takes back to the camp (village)
    // Objectface (journalist experimental III) ruins background, but still ruins-positioned
    ruins,
    village
}
