using System;
using UnityEngine;

/**
 *  TinyID as Identification
 *  meaning:  only supports a few Meta and its single Sub for building identity
 *
 *  pre:SignType
 */
[Serializable]
public struct TinyIdentity
{
    public MetaType meta;

    // identification uid
    public string sub;

    // GetTypedUid
    public string getStrippedSub()
    {
        return TiniesObject.stripCategory(sub);
    }

    public bool compare(string otherSub)
    {
        // Both sides are stripped of their category before comparing, so two subs are equal when
        // only their category differs.
        var a = TiniesObject.stripCategory(sub);
        var b = TiniesObject.stripCategory(otherSub);
        return a == b;
    }

    public bool compare(TinyIdentity sign)
    {
        return compare(sign.meta, sign.sub);
    }

    //  MATCH
    public bool compare(MetaType meta, string uid)
    {
        return this.meta == meta && compare(uid);
    }
    public bool compare(MetaType meta)
    {
        return this.meta == meta;
    }
    //  STRING
    public override string ToString()
    {
        // Format is "meta.sub", and the category is not stripped.
        return String.Format("{0}.{1}", meta, sub);
    }

}
