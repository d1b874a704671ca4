/*
 * Singleton that lends scratch transforms from a GameObjectFactory built in Awake around a
 * TmpTransform template and pre-filled with StoreProducts(5); Recycle hands one back through its
 * RecyclableGameObject component.
 */
using DalteLix.Factory;
using DalteLix.Singleton;
using UnityEngine;

public class TransformDispenser : SingletonMono<TransformDispenser>
{
    GameObjectFactory<RecyclableGameObject> factory;

    protected override void Awake()
    {
        base.Awake();
        factory = new GameObjectFactory<RecyclableGameObject>(new GameObject("TmpTransform").AddComponent<RecyclableGameObject>());
        factory.StoreProducts(5);
    }

    public Transform Get()
    {
        return factory.GetProduct().transform;
    }

    public void Recycle(Transform transform)
    {
        factory.Recycle(transform.GetComponent<RecyclableGameObject>());
    }
}
