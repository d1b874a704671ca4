using UnityEngine;
using System;

[Serializable]
public enum ZoneMoodName
{
    /// <summary>
    /// Members map to 0 through 9, so (ZoneMoodName)3 is zone3.
    /// </summary>
    zone0 = 0,
    zone1,
    zone2,
    zone3,
    zone4,
    zone5,
    zone6,
    zone7,
    zone8,
    zone9,
};
[Serializable]
public enum StarlightMoments
{
    /// <summary>
    /// Order gives aube 0, jour 1, crepuscule 2 and nuit 3.
    /// </summary>
    aube,
    jour,
    crepuscule,
    nuit
};


/// <summary>
/// using uid of items since priority is relevant.
/// </summary>
[Serializable]
public enum TechTreeUid
{
    /// <summary>
    /// Explicit values carry priority, so existing numbers must stay fixed when members are added.
    /// </summary>
    none = 0,
    habitat = 1,
    scrap_terrainplatform = 2,

};


/// <summary>
/// masking verbosity to specify what part we want to track or to globally exclude.
/// verbosity bypass exlusions of whole project
/// </summary>
[System.Flags]
public enum TerbositySection
{
    /// <summary>
    /// Bits start at 1 &lt;&lt; 1, so value 1 is never used. stream | postal is 2 | 8 = 10. all is
    /// ~0, which sets every bit, including bits for sections added later.
    /// </summary>
    none      = 0,
    stream    = 1 << 1,
    encylo    = 1 << 2,
    postal    = 1 << 3,
    quest     = 1 << 4,
    village   = 1 << 5,
    spawn     = 1 << 6,
    construction = 1 << 7,
    menuing     = 1 << 8,
    dialogs     = 1 << 9,
    popcorn     = 1 << 10,
    lanravex     = 1 << 11,
    care        = 1 << 12,
    factory     = 1 << 13,
    fsm        = 1 << 14,
    interactor  = 1 << 15,
    brain       =1 << 16,
    tico        =1 << 17,
    map         =1 << 18,
    config      =1 << 19,
    opti        =1 << 20,
    phyla       =1 << 21,
    activities  = 1<<22,

    all       =~0,
};


[Serializable]
[System.Flags]
public enum VillageOrnement
{
    /// <summary>
    /// zero is 1 &lt;&lt; 1 = 2 and eleven is 1 &lt;&lt; 12 = 4096. No member has value 1.
    /// </summary>
    none = 0,

    zero = 1 << 1,
    one = 1 << 2,
    two = 1 << 3,
    three = 1 << 4,
    four = 1 << 5,
    five = 1 << 6,
    six = 1 << 7,
    seven = 1 << 8,
    eight = 1 << 9,
    nine = 1 << 10,
    ten = 1 << 11,
    eleven = 1 << 12,
};
