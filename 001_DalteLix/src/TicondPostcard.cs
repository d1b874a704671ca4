/*
 * Condition met when the miome post office fetched by uid holds the postcard uid; an unknown post
 * office logs an error and fails.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondPostcard : Ticond
{
    public string postOfficeUid;
    public string postcardUid;

    protected override bool Satisfied() { 
        PostOffice po = PostOffice.fetchMiomePost(postOfficeUid);
        if (po == null)
        {
            UnityEngine.Debug.LogError("no PO # " + postOfficeUid);
            return false;
        }
        return po.hasPostcard(postcardUid);
    }
}
