using System;
using UnityEngine;

/**
 *  DataSignature
 *
 *      (i) indeed,
 *          TinyIdentity is the data,
 *          DataSignature is ID for harnessing appropriate data.
 *
 *  Afraid to use *Datum to not cause confusion with the base class
 *
 *  Afraid to use *Mascot to not cause confusion with its existing usage in another namespace
 *
 */
[Serializable]
public abstract class DataSignature : TiniesScriptable
{
    [SerializeField]
    bool deprecated = false;

    [SerializeField]
    protected TinyIdentity identity;

    public bool IsDeprecated => deprecated;
    public TinyIdentity Identity => identity;
    public MetaType IdentityMeta => identity.meta;
    public string IdentitySub => identity.sub;

    protected override void reactValidate(bool force = false)
    {
        base.reactValidate(force);

        // These are warnings only; a signature with no meta or sub is still accepted.
        if (IdentityMeta == MetaType.none)
        {
            Debug.LogWarning(name + " : meta is none", this);
        }

        if (IdentitySub == null)
        {
            Debug.LogWarning(name + " : sub is null", this);
        }

        // A null sub was reported above, so this check only covers the empty-string case.
        if (IdentitySub != null && IdentitySub.Length <= 0)
        {
            Debug.LogWarning(name + " : sub is empty", this);
        }
    }

    public void overrideSignature(MetaType meta, string uid)
    {
        if (identity.meta != meta)
        {
            identity.meta = meta;
        }
        // Comparison ignores the category part, so a uid that differs only by category does not
        // replace the stored sub.
        if (!identity.compare(uid))
        {
            identity.sub = uid;
        }
    }

    public void overrideSignature(TinyIdentity other)
    {
        // Unlike the overload above, this copies both fields unconditionally, including the
        // category prefix.
        identity.meta = other.meta;
        identity.sub = other.sub;
    }

    //  MATCH
    public bool match(DataSignature other)
    {
        TinyIdentity sign = other.Identity;
        return match(sign.meta, sign.sub);
    }

    //  MATCH
    public bool match(MetaType meta, string uid)
    {
        // Both the meta and the category-stripped sub must match.
        return identity.meta == meta && identity.compare(uid);
    }

    //  DUPLICATE
    /// store a copy of another identifier
    public virtual void duplicate(DataSignature other)
    {
        // TinyIdentity is a struct, so this stores a value copy, and later edits to the other
        // signature do not affect it.
        identity = other.Identity;
    }

    public bool isSub(string uid)
    {
        return identity.compare(uid);
    }

    public bool isMeta(MetaType meta)
    {
        return identity.meta == meta;
    }

    public bool equals(DataSignature sign)
    {
        // This compares both meta and stripped sub, the same as match().
        return identity.compare(sign.identity);
    }

    public override string ToString()
    {
        return "@" + identity.ToString();
    }
}
