using System;
using fwp.save;
using UnityEngine;

/// <summary>
/// TaveInt simple int blob
/// </summary>
[Serializable]
public class TaveInt : SaveIntState, iTinyBlob {
    /// <summary>
    /// Integer save blob tagged as a tinies blob.
    /// </summary>
    public TaveInt(iSaveSerializer serializer) : base(serializer) {
    }
}
