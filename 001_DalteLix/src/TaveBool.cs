using fwp.save;

/// <summary>
/// TaveBool | single bool state
/// </summary>
[System.Serializable]
public class TaveBool : SaveSingleBool, iTinyBlob {
    /// <summary>
    /// Single bool save blob tagged as a tinies blob.
    /// </summary>
    public TaveBool(iSaveSerializer serializer) : base(serializer) {

    }
}
