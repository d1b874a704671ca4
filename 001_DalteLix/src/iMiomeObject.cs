using UnityEngine;
using Unity.Collections;
using fwp.industries.facebook;

/// <summary>
/// MiomeObject allow editor-time/hard-coded elements to link inside a story
/// Such objects (NPC, dialyzer1, housing, etc) are totaly related to the narration
/// Having an associated MiomeUid on prefab allow them to have a compagnon asset
/// The ObjectSerial can be used to identify a generated object that mirror an existing element.
/// It has no influence on rendering nor the behavior of the associated element, but just the save serialization system
/// </summary>
public interface iMiomeObject : iTiniesFacebook, IFacebook
{
    /// <summary>
    /// GetSerialUid has the same signature as iSaveSignature's, so a class implementing both can
    /// serve both with one method.
    /// </summary>
    public string GetSerialUid();
    public string GetMiomeUid();
    public string GetObjectName();
}
