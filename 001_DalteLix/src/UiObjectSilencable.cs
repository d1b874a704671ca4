/*
 * UI object that registers itself at setup with TinyFacebook under iUiSilencable, if isSilencable
 * allows it, and unregisters on destroy. onSilenced stores the flag it receives, and isMasked
 * reports it back. Subclasses can override isSilencable to return false and skip registering.
 */
using System.Collections.Generic;

public interface iUiSilencable : iTiniesFacebook
{
    static System.Collections.Generic.List<iUiSilencable> list = new List<iUiSilencable>();

    bool isSilencable();
    void onSilenced(bool locked);

    bool isMasked();
}

public class UiObjectSilencable : TinyObjectUi, iUiSilencable
{
    protected bool silenced;

    protected override void setupInternal()
    {
        base.setupInternal();
        if (isSilencable())
        {
            TinyFacebook.sub<iUiSilencable>(this);
        }
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        TinyFacebook.unsub(this);
    }

    public virtual bool isSilencable()
    {
        return true;
    }

    public void onSilenced(bool locked)
    {
        // Stores the flag as it is; true masks the object and false unmasks it.
        silenced = locked;
    }

    public override bool isMasked()
    {
        return silenced;
    }
}
