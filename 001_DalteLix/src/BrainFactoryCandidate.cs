/*
 * Brain base that registers with the factory for its runtime type. Materializing moves
 * non-preexisting instances into the bucket and injects them into the factory. Dematerializing
 * sends unrooted instances back to the bucket and recycles them, and destruction removes them from
 * the factory. setUnrootedParent parents the brain elsewhere and flags it to return to the bucket
 * on dematerialize.
 */
using UnityEngine;
using UnityEngine.Serialization;
using fwp.industries;
using fwp.industries.facebook;


public abstract class BrainFactoryCandidate : BrainBase, iTiniesFactoryObject
{
    [SerializeField, FormerlySerializedAs("signature")] private SignatureFactory _signature;

    public SignatureFactory signature => _signature;

    public string GetCandidateName()
    {
        return signature.IdentitySub;
    }

    private bool bucketUnrooted;
    public bool IsUnrooted => bucketUnrooted;


    #region VIRTUALS
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        if(Preexist == false)
        {
            if (BucketLid.instance == null)
            {
                Debug.LogError("no bucket present ? " + getStamp(), this);
            }
            else
            {
                BucketLid.instance.move(this);
            }
        }

        factoryDeclare();
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();

        if (bucketUnrooted == true)
        {
            moveToBucket();
        }

        factoryRecycle();
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        factoryDestroy();
    }

    protected virtual void factoryDeclare()
    {
        FactoriesMgr.getFactoryOfCandidateType(GetType()).inject(this);
    }
    protected virtual void factoryRecycle()
    {
        if (Preexist == true)
        {
            // Clearing Preexist means the next materialize of a recycled instance moves it into
            // the bucket.
            Preexist = false;
        }
        FactoriesMgr.getFactoryOfCandidateType(GetType()).recycle(this);
    }

    protected virtual void factoryDestroy()
    {
        FactoriesMgr.getFactoryOfCandidateType(GetType()).destroy(this);
    }
    #endregion

    public void moveToBucket()
    {
        // Detaching puts the brain at the scene root before the bucket move; if it is already in
        // the bucket, only the detach happens.
        if (transform.parent != null)
            transform.SetParent(null);

        if (IsInBucket == false)
        {
            BucketLid.instance.move(this);
        }
    }
    public void setUnrootedParent( Transform newParent)
    {
        bucketUnrooted = true;
        transform.SetParent(newParent);
    }
}
