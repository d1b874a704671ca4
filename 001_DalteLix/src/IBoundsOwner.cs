/*
 * Exposes bounds through GetRelativeBounds, together with the transform those bounds belong to.
 */
using UnityEngine;

public interface IBoundsOwner
{
    Bounds GetRelativeBounds();
    Transform GetTransform();
}
