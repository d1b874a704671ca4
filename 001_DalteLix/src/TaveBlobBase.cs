using System;
using fwp.save;
using DalteLix.Factory;

/// <summary>
/// TaveBlobBase : these are the save blobs tinies
/// anything driving tinies specific save & blob managment should inherit this
/// </summary>
[Serializable]
public abstract class TaveBlobBase : SaveBlobBase, iTinyBlob {
    /// <summary>
    /// Base for tinies save blobs; passes the serializer to SaveBlobBase.
    /// </summary>
    public TaveBlobBase(iSaveSerializer serializer) : base(serializer) { }

}
