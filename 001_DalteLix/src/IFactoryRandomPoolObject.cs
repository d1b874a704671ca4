/// <summary>
/// A variant picked from a SignatureRandomPool and made by a factory.
/// </summary>
public interface IFactoryRandomPoolObject : iTiniesFactoryObject
{
    SignatureRandomPool getSignature();
    int getSerialUidHash();
    string getSUID();
    string setSUID(string suid);
}
