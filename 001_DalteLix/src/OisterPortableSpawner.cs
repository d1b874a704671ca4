/*
 * A spawner that, when materialized, resolves a portable of its signature's sub type through
 * BrainPortableManager. It then materializes the portable at its own position and rotation, always
 * when linked, and otherwise only if the portable is neither in place nor materialized. A linked
 * portable is also dematerialized along with the spawner. Resolution runs in a coroutine that
 * waits for the manager's callback to deliver the portable.
 */
using Cysharp.Threading.Tasks;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

public class OisterPortableSpawner : OisterBase
{
    [SerializeField]
    private SignaturePortable portableType;

    [ReadOnly]
    [SerializeField]
    private BrainPortable portable;

    [SerializeField]
    [FormerlySerializedAs("mustRealignOnStream")]
    private bool linkPortableToSpawner;
    protected override void build()
    {
        base.build();
    }

    protected override void reactMaterialize()
    {
        base.reactMaterialize();

        StartCoroutine(ExecMaterializeAsync());
    }

    protected override void reactDematerialize()
    {
        base.reactDematerialize();

        // A linked portable leaves with the spawner; an unlinked one stays in the world.
        if (portable != null)
        {
            if (linkPortableToSpawner)
                portable.dematerialize();
        }
        else
        {
            Debug.LogWarning("no portable ref on spawn demat() ?", this);
        }
    }

    private IEnumerator ExecMaterializeAsync()
    {
        // The callback fills the field, and WaitUntil checks it every frame until it is set.
        GetPortableAsync(result => portable = result);

        yield return new WaitUntil(() => portable != null);

        OnPortableSolved();
    }

    private async UniTaskVoid MaterializeAsync()
    {
        if (portable == null)
        {
            BrainPortable result = await GetPortable();
            portable = result;
        }
        
        OnPortableSolved();
    }

    private void OnPortableSolved()
    {
        // Linked spawners materialize and realign the portable on each materialize; otherwise this
        // happens only when the manager reports it out of place and it is not yet materialized.
        if (ShouldGeneratePortable() || linkPortableToSpawner)
        {
            portable.materialize();
            realign();
        }
    }

    private void realign()
    {
        portable.transform.position = transform.position;
        portable.transform.rotation = transform.rotation;
    }

    private bool IsPortableInPlace()
    {
        return BrainPortableManager.instance.IsPortableInPlace(portableType.IdentitySub);
    }

    private bool ShouldGeneratePortable()
    {
        if (IsPortableInPlace())
            return false;

        return !portable.isMaterialized();
    }

    private void GetPortableAsync(System.Action<BrainPortable> onCompletion)
    {
        StartCoroutine(BrainPortableManager.instance.GetPortableOfSubMetaType(portableType.IdentitySub,
            onCompletion));
    }

    private UniTask<BrainPortable> GetPortable()
    {
        return BrainPortableManager.instance.GetPortableOfSubMetaType(portableType.IdentitySub);
    }
}
