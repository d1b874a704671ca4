/*
 * Per-identity saved state: a quantity, read, disabled, seen and revealed flags, and an optional
 * type-specific blob. Collected asks the encyclopedia whether the identity is unlocked. HintState
 * picks the map icon in priority order: collected, then seen, then revealed, else hidden. The save
 * uid is derived from the identity, and the category is a fixed constant.
 */
using System;
using fwp.save;
using UnityEngine;



#region data
[Serializable]
public class EncyclopedicData : TiniesQuarks, iSaveBlob, iSaveSignature
{
    public TinyIdentity identity;
    public int quantity;
    public bool read;
    public bool disabled;
    public bool seen;
    public bool revealed;

    public const string sectial_encyclo = "encylo";

    /// <summary>
    /// Queried on each read, so it follows the encyclopedia rather than any stored flag.
    /// </summary>
    public bool Collected => Encyclopedia.Instance.Contains(identity);
    public MapHint.IconState HintState => Collected ? MapHint.IconState.collected
        : seen ? MapHint.IconState.seen
        : revealed ? MapHint.IconState.revealed : MapHint.IconState.hidden;

    [Serializable]
    public class DataSpecific
    {
    }

    public DataSpecific blob;
    /// <summary>
    /// Creates a T when no blob exists. If the stored blob is a different DataSpecific subtype, the
    /// as cast returns null.
    /// </summary>
    public T fetchSpecificBlob<T>()
        where T : EncyclopedicData.DataSpecific
    {
        if (blob == null)
            blob = Activator.CreateInstance<T>();
        return blob as T;
    }


    public EncyclopedicData(TinyIdentity id) => identity = id;


    /// <summary>
    /// Seen, revealed and the specific blob are left untouched.
    /// </summary>
    public void resetData()
    {
        quantity = 0;
        read = false;
        disabled = false;
    }

    public void debugData() => resetData();

    public bool hasDialog(string dialogUID)
       => SaveViewEvents.PostDialogs.hasPostcard(dialogUID);

    public string GetSerialUid() // we should call that : "signatureSerialUid"
        => SaveQuery.genEncycloDataGUID(identity);

    /// <summary>
    /// Nothing to rebuild after load.
    /// </summary>
    public void reactDeserialization()
    {
    }

    public override string stringify()
    {
        string s = identity.ToString() + " QTYx" + quantity.ToString();

        if (!read) s += " UNREAD";
        else s += " READ";
        if (disabled) s += " DISABLED";
        if (seen) s += " SEEN";
        if (revealed) s += " REVEALED";

        if (blob != null)
            s += " +BLOB:" + blob;

        return s;
    }

    public string getSerialCategory() => sectial_encyclo;
}
#endregion
