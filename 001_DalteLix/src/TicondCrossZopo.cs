/*
 * Condition met once the zopo fetched by uid reports it has been crossed; the handle is fetched
 * lazily and fetched again on each call while still null.
 */
using UnityEngine;
using DalteLix.Tico;

[System.Serializable]
public class TicondCrossZopo : Ticond
{
    public string zopoUid;
    ZopoTico handle;

    protected override bool Satisfied()
    {
        if (handle == null) {
            handle = ZopoTico.fetch(zopoUid);
        }

        if (handle == null)
        {
            return false;
        }

        return handle.isOnceCrossed();
    }
}
