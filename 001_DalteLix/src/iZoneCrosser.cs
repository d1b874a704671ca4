// This file is part of the "Stream" feature implementation.
// 
// Purpose: Defines the interface for a "Zone Crosser" component.
// This component is responsible for managing its connections and state
// as it transitions between connected modules ("Rooms").
// The `iZoneCrosser` typically operates on all its underlying `StreamConnexionElement`s.
//
// Usage: Implemented by components that need to persist and synchronize their
// connection/area data across module transitions. Key methods include:
// - `isActiveCrosser()`: Checks if the element is the current active participant in a crossing.
// - `onCrossData()`: Callback to receive and apply `ZoneCrosserData` after a crossing elementts (being activeCrosser = false) are located.
// - `getCrossData()`: Provides the current `ZoneCrosserData` for persistence (via `iSaveBlob`).
// - `getCrawlerPivot()`: Returns the spatial reference point of the crosser (for relocation).
//
// WARNING: The underlying `StreamConnexionElement`(poly/area) participated to the transfert of a Module.
// The `ZoneCrosserData` allow recovery of their visual shape
// ```
//      *-------*
//     /         \
//     |  Cr0---*--------+
//     |  Cr1    \ Cr1*  |
//     |  CroU/    |     |
//     +----+      |     #
//          |      |    /
//          |      *---*
//          |
//          +------+
// ```
//
// Used by occurence in `iSaveBlob` to:
// - stream team transfert (follow),
// - stream team gather after module instantiation.

using UnityEngine;

/// <summary>
/// Defines a component that manages persistent connections and state across module transitions.
/// </summary>
public interface iZoneCrosser
{
    /// <summary>
    /// Checks if this element targeted for the underlying `guid`
    /// encloses at less anchor
    /// </summary>
    /// <returns></returns>
    public bool isActiveCrosser();


    /// <summary>
    /// Callback triggered after an automatic relocation, providing the associated crossing data.
    /// Once placement is solved, the underlying anchors must be setup according to their StreamConnexionElement kind
    /// </summary>
    /// <param name="portalSolvedData"></param>
    public void onCrossData(ZoneCrosserData portalSolvedData);

    /// <summary>
    /// The ZoneCrosserData is transfered to the `iSaveBlob` to mirror connector setup
    /// </summary>
    /// <returns></returns>
    public ZoneCrosserData getCrossData();

    /// <summary>
    /// Provides the spatial reference point used for element relocation.
    /// </summary>
    /// <returns></returns>
    public Transform getCrawlerPivot();
    /// <summary>
    /// Takes no parameter, unlike iSaveSignature.stringify(bool). A class implementing both
    /// interfaces needs both overloads. getCrawlerPivot above matches iStreamCrawler's signature,
    /// so a single method satisfies both interfaces.
    /// </summary>
    string stringify();
}
