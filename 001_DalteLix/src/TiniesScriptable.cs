using System;
using UnityEngine;


/**
 * Purpose
 * it's used to mark data custom data. Mainly to simplify validation logic for scriptable and
 *     custom data holding objects
 */
[Serializable]
public abstract class TiniesScriptable : ScriptableObject
{
    public bool _validate;

    // REACTIVE TO CHANGE
    protected void setDirty()
    {
    }

    /// <summary>
    /// This is the only caller of reactValidate in this class; subclasses add checks by overriding
    /// reactValidate and calling base first.
    /// </summary>
    private void doValidate(bool force)
    {
        reactValidate(force);
    }

    protected virtual void reactValidate(bool force)
    {
        // no op,
    }

    #region RENAMING
    protected bool renameScriptable(string newName)
    {
        return true;
    }
    #endregion



    //  STRING
    public override string ToString()
    {
        // This returns the type in angle brackets followed by the asset name.
        return  $"<{this.GetType()}>" + name;
    }
        
}
