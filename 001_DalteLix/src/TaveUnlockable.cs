/*
 * Serializable single-bool save blob marking one item unlocked; the constructor stores the initial
 * state.
 */
using fwp.save;
using UnityEngine;

/// <summary>
/// TaveUnlockable | for unlocking items
/// </summary>
[System.Serializable]
public class TaveUnlockable : SaveSingleBool, iTinyBlob {
    public bool IsUnlock => flag;

    public TaveUnlockable(iSaveSerializer serializer, bool unlocked = default) : base(serializer) {
        Set(unlocked);
    }

    protected override string stringify() => base.stringify() + " +unlocked?" + flag;
}
