/*
 * One unlocked encyclopedia entry keyed by TinyIdentity. The signature is excluded from
 * serialization and resolved from GuardianData on first access. stringify appends any saved
 * EncyclopedicData for the identity.
 */
using fwp.save;
using UnityEngine;

#region encyclo
[System.Serializable]
public class EncyclopedicPage
{
    [System.NonSerialized] SignatureEncyclopedia _signature;
    public TinyIdentity identity { get; private set; }
    public SignatureEncyclopedia Signature
    {
        get
        {
            // Only a non-null result is cached, so a missing signature is looked up again on every
            // read.
            if (_signature == null)
                _signature = GuardianData.getSignature(identity);
            return _signature;
        }
    }

    /// <summary>
    /// Case-sensitive substring match on the meta name or the sub; for example, filter "tin"
    /// matches meta tiny.
    /// </summary>
    public bool edIsPage(string filter)
    {
        if (identity.meta.ToString().Contains(filter))
            return true;
        if (identity.sub.ToString().Contains(filter))
            return true;
        return false;
    }

    public EncyclopedicPage(TinyIdentity id) => identity = id;

    public string stringify()
    {
        string s = "[" + identity.ToString();

        var data = SaveViewEncyclopedia.GetData(identity);
        if (data != null) s += "&blob:" + data.stringify();

        return s + "]";
    }
}
#endregion
