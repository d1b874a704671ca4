/*
 * Exposes a pickable's signature through the factory interface: the factory type comes from a
 * SignatureFactory signature and the candidate name from its sub-identity.
 */
using System;
using UnityEngine;
using fwp.industries.facebook;
using fwp.industries;

[Obsolete("no more gadget")]
public class OisterGadget : OisterPickable, iTiniesFactoryObject
{
    public Type factoGetType()
    {
        var factoSig = signature as SignatureFactory;

        // Null when the signature is not a SignatureFactory.
        return factoSig?.getFactoryType();
    }

    public string GetCandidateName()
    {
        return signature.IdentitySub;
    }

    public object generateSerialData()
    {
        return null;
    }

    public void mergeSerialData(object data)
    {
    }
}
