/*
 * Pooled product for GameObjectFactory: Initialize reactivates the object, while Recycle detaches
 * it from any parent, resets position, rotation and scale, and deactivates it.
 */
using DalteLix.Factory;
using UnityEngine;

public class RecyclableGameObject : MonoBehaviour, IProduct
{
    public void Initialize()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        // reset les mondifs qu'on pourrait avoir apporté au transform
        transform.SetParent(null);
        transform.position=Vector3.zero;
        transform.rotation= Quaternion.identity;
        transform.localScale = Vector3.one;
        gameObject.SetActive(false);
    }
}
