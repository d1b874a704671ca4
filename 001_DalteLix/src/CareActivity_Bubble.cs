/*
 * A play activity that adds only an editor menu entry for MakeAvailable and its own log stamp to
 * CareActivityPlay.
 */
using UnityEngine;

public class CareActivity_Bubble : CareActivityPlay
{
    #region UTILS

    [ContextMenu("Make Activity Available")]
    public override void MakeAvailable() {
        base.MakeAvailable();
    }

    protected override string getStamp() => "[CareActivity Bubble] ";

    #endregion
}
