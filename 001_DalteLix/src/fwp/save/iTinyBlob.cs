namespace fwp.save
{
    /// <summary>
    /// Marks the save blobs of tinies.
    /// </summary>
    public interface iTinyBlob : iSaveBlob
    {
    }
}
