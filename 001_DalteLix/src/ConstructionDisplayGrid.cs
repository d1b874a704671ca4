/*
 * Each frame, enables only the child sprites whose world position lies inside the mask collider.
 * The sprites are collected once in Start, so children added later are not handled.
 */
using UnityEngine;

public class ConstructionDisplayGrid : MonoBehaviour
{
    public Collider2D mask;
    SpriteRenderer[] dots;

    void Start()
    {
        dots = GetComponentsInChildren<SpriteRenderer>();
    }

    void Update()
    {
        foreach (var dot in dots)
        {
            bool on = mask.OverlapPoint(dot.transform.position);
            dot.enabled = on;
        }
    }
}
