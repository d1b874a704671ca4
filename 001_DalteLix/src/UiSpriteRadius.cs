/*
 * Circle sprite loaded from Resources under "ui/influence-radius", parented under a transform and
 * scaled to a given radius; clear unparents and destroys it.
 */
using UnityEngine;

public class UiSpriteRadius : MonoBehaviour
{
    private SpriteRenderer render;

    private void Awake()
    {
        render = GetComponent<SpriteRenderer>();
        // Starts at zero scale, so nothing shows until setRadius is called.
        render.transform.localScale = Vector3.zero;
    }

    public UiSpriteRadius assign(Transform parent)
    {
        transform.SetParent(parent);
        transform.localPosition = Vector3.zero;

        return this;
    }

    public void setRadius (float newRadius)
    {
        // Scale is twice the radius on every axis, so radius 1.5 gives scale 3.
        render.transform.localScale = (Vector3.one * (newRadius*2));
    }

    public void clear ()
    {
        transform.SetParent(null);
        GameObject.Destroy(gameObject);
    }

    #region static
    public static UiSpriteRadius create(Transform parent)
    {
        return ((GameObject)Instantiate(Resources.Load("ui/influence-radius"))).GetComponent<UiSpriteRadius>().assign(parent);
    }
    #endregion
}
