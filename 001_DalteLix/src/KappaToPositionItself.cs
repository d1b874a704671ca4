/*
 * Moves the character onto a given transform and fixes it there. The body becomes static while the
 * transform proxy moves and rotates toward the target. Once the proxy stops moving, the exact
 * position and rotation are written, the collision layer becomes layerWhenInPlace and crawling is
 * turned off. The callback runs last. PutInPosition does not wait for this, so the callback is the
 * only sign that it finished.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

public class KappaToPositionItself : KappaAction
{
    [SerializeField]
    private string layerWhenInPlace = "Ground";

    private KappaTransformProxy brainTransfrom;
    private KappaRigidbody2DProxy rigidBody;
    private KappaCrawlerProxy crawler;

    public override void Init(BrainBase brain)
    {
        base.Init(brain);
        brainTransfrom = brain.GetConcreteCapacityOfType<KappaTransformProxy>();
        rigidBody = brain.GetConcreteCapacityOfType<KappaRigidbody2DProxy>();
        crawler = brain.GetConcreteCapacityOfType<KappaCrawlerProxy>();
    }

    public void PutInPosition(Transform position, System.Action callback)
    {
        Debug.Log($"put in position @ {position}", position);
        PutInPositionAsync(position, callback);
    }

    private async UniTaskVoid PutInPositionAsync(Transform position, System.Action callback)
    {
        rigidBody.SetStatic();
        brainTransfrom.SetPosition(position.position, 10.0f, 10.0f);
        brainTransfrom.SetRotation(position.eulerAngles.z, withLerp: true);
        dispatcher?.Dispatch(GameplayEvents.POSITIONED);

        // Resumes only when the proxy reports no movement; the direct writes below remove any
        // leftover offset from the interpolated move.
        await UniTask.WaitUntil(() => !brainTransfrom.Moving());
        Debug.Log("aligned to destination", position);
        brain.transform.position = position.position;
        brain.transform.rotation = position.rotation;

        // Done after the move so the layer changes only once the body is in place.
        rigidBody.SetCollisionLayer(LayerMask.NameToLayer(layerWhenInPlace));
        BrainUtility.SetCrawlingActive(brain, false);

        callback?.Invoke();
    }
}
