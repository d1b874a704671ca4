using System;
using UnityEngine;
/// <summary>
/// All key scrren game diplayed
/// none is the default screen when nothing specific is regisered
/// game is the main gameplay screen
/// </summary>
public enum TinyScreen
{
    /// <summary>
    /// none is 0, so an unset or default TinyScreen reads as none.
    /// </summary>
    none,
    game,
    splashs,
    home_menu,
    home_video,
    thanks,
}
/// <summary>
/// Screens above the game screen
/// </summary>
[Serializable]
public enum TinyScreens
{
    /// <summary>
    /// loading is 0 and is therefore the default value of a serialized field.
    /// </summary>
    loading,
    pause
}
/// <summary>
/// Overlays are temporary screens
/// Descendant screen are slave to the selection of the overlays
/// Overlays can have many context, useful to fetch many data
/// </summary>
public enum TiniesOverlays
{
    /// <summary>
    /// Numbers are explicit, with gaps between groups, so a new overlay can take a free number in
    /// its group without renumbering the others.
    /// </summary>
    pause = 0,
    vestiaire = 1,
    decorator = 2,
    credits = 5,
    cooking = 10,
    codex = 11,
    wheelSelection =20,
    wheelGrouping = 21,
    powerPoint = 22,
    mapMetro = 30,
    mapIncarnation = 31,
    mapPlayground = 32,
    video = 100,
    inputController = 1000,

}
