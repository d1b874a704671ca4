/*
 * A cairn saved as an unlock flag. The first interaction shows cairn-discovery feedback and stores
 * the flag. Every interaction reports the signature to the cartographer when one is set, then
 * turns findability off. On materialize, findability is restored from the saved flag, so an
 * already marked cairn stays unfindable.
 */
using fwp.industries;
using fwp.industries.facebook;
using fwp.save;
using UnityEngine;

public class OisterCairn : OisterTouchable, iTiniesSavable, iSignaturable
{
    public SignatureCairn signature;
    [TooltipAttribute("Use InstanceSuffix to identify cairn")] [HideInInspector] public string id;

    TaveUnlockable save => SaveBlob as TaveUnlockable;

    public override iTinyBlob createBlob()
    {
        return new TaveUnlockable(this, false);
    }
    public DataSignature GetSignature()
    {
        return signature;
    }

    string[] Miomes
    {
        get
        {
            if (signature != null)
            {
                return signature.miomes;
            }
            // Without a signature an empty array is returned, so stringify and loops still work
            // with a count of zero.
            return new string[] {};
        }
    }

    bool Marked => save.IsUnlock;

    protected override void build()
    {
        base.build();
        // The id is copied from the serial instance suffix; if the kill switch is set, the whole
        // object is deactivated right after.
        id = serial.instanceSuffix;

        if (KillSwitches.ksCairns)
        {
            gameObject.SetActive(false);
        }
    }

    protected override void FoundBySelection(BrainBase brain)
    {
        base.FoundBySelection(brain);
        SaveViewEncyclopedia.SetSeen(signature);
    }

    public override void StartInteraction(BrainBase brain, string action)
    {
        if (signature != null)
        {
            GlobalCartographer.Instance.CollectedCairn(signature);
        }
        else
        {
            if (Application.isEditor)
            {
                Debug.LogError("deprecated");
            }
            foreach (var mi in Miomes)
            {
            }
        }

        // Feedback and the save write happen only on the first interaction; later ones only report
        // and hide.
        if (!Marked)
        {
            CommonUiMgr.instance.discoveryFeedback.callCairnDiscovery();
            save.Set(true);
        }

        SetFindable(false);
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        // A cairn already marked in the save comes back unfindable.
        SetFindable(!Marked);
    }

    public override string stringify()
    {
        string str = base.stringify();

        if (signature != null)
        {
            str += "signature:" + signature.name;
        }

        str += "cairn miomes x" + Miomes.Length;
        foreach (var miome in Miomes)
        {
            str += "\n" + miome;
        }

        return str;
    }
}
