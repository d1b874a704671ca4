/*
 * Save contracts sharing a uid and a string form: a serializer produces a blob and restores itself
 * from one, and a blob can reset its data or react after deserialization.
 */
namespace fwp.save
{
    public interface iSaveBlob : iSaveSignature
    {
        void reactDeserialization();
        void resetData();
        void debugData();
    }

    public interface iSaveSerializer : iSaveSignature
    {
        iSaveBlob serialize();
        void deserialize(iSaveBlob blob);
    }

    public interface iSaveSignature
    {
        string GetSerialUid();
        string stringify(bool refresh);
    }
}
