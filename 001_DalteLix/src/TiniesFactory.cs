using Cysharp.Threading.Tasks;
using fwp.industries;
using fwp.verbosity;
using System;
using UnityEngine;
using static fwp.verbosity.verbz;

/// <summary>
/// idem que le Famory mais aucce gestion du cache
/// car ici les element apparaisse pas au meme endroit
/// </summary>
/// <typeparam name="FaceType"></typeparam>
public abstract class TiniesFactory<FaceType>
    : FactoryResources<FaceType> where FaceType : class, iTiniesFactoryObject
{

    //--------------------------------------------------
    //----- BROWSE / EXTRACT

    /// <summary>
    /// Retreive the Job of give id
    /// </summary>
    /// <returns>The asset</returns>
    /// <param name="sign">Asset signature</param>
    public FaceType browse(SignatureTiny sign, bool orCreate = true)
    {
        // Looks up by IdentitySub, not by the whole signature.
        return browse(sign.IdentitySub, orCreate);
    }

    /// <summary>
    /// Retreive the Job of give id
    /// </summary>
    /// <returns>The asset</returns>
    /// <param name="uid">Asset Identifier</param>
    public new FaceType browse(string uid, bool orCreate = true)
    {
        // An empty id is logged and returns null here, while extract throws for the same input.
        if (System.String.IsNullOrEmpty(uid))
        {
            UnityEngine.Debug.LogError("facto.tiny.browse : ERROR : Job identifier can't be null or empty");
            return null;
        }
        // A pooled object of another type also becomes null through the cast, which sends it to
        // extract when orCreate is set.
        FaceType c = base.browse(uid) as FaceType;
        if (orCreate && c == null)
        {
            return extract(uid);
        }
        return c;
    }

    /// <summary>
    /// Exxtracts the Job of give id
    /// </summary>
    /// <returns>The asset</returns>
    /// <param name="uid">Asset Identifier</param>
    public new FaceType extract(string uid)
    {
        if (string.IsNullOrEmpty(uid))
        {
            // Rejects the id before it reaches the base extract.
            throw new ArgumentNullException(nameof(uid), "Job identifier can't be null or empty.");
        }
        return base.extract(uid) as FaceType;
    }
}
