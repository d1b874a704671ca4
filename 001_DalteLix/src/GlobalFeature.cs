/*
 * Base for save-backed singletons. Construction first creates default members, then copies the
 * active save's blob over them when a save exists. After deserialization initMissingData runs
 * again, so members the blob lacks get defaults.
 */
using fwp.save;
using System;
using UnityEngine;

[Serializable]
public abstract class GlobalFeature : TiniesQuarks, iSaveBlob, iSaveSignature
{
    public GlobalFeature()
    {
        // C# runs derived field initializers before this base constructor body, so inline subclass
        // fields already exist when the override runs.
        initMissingData();
        if (SaveMgr.HasSave)
        {
            SaveMgr.SaveActive.injectBlob(this);
        }
    }

    public abstract void resetData();
    public abstract void initMissingData();

    public void setDirty(string context = "")
    {
        // Requires an active save; the context is prefixed with the runtime type name.
        SaveMgr.SaveActive.setDirty(this.GetType() + ":" + context);
    }

    // --------------------------------------------------------
    //iSaveSignature
    public string GetSerialUid()
    {
        // The runtime type name is the save key, so each subclass maps to one blob.
        return GetType().ToString();
    }

    protected override string getStamp() { return GetSerialUid(); }

    // --------------------------------------------------------
    //iSaveBlob
    public virtual void reactDeserialization()
    {
        initMissingData();
    }
    public virtual void debugData()
    {
        resetData();
    }

    // --------------------------------------------------------
    //stringify

    public override bool IsVerbose() { return base.IsVerbose() || Terbosity.Save; }

}
