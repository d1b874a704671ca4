/*
 * Swaps the mask's visuals from the first set of objects to the second by deactivating the v1
 * objects and activating the v2 objects.
 */
using UnityEngine;

public class KappaDivingMaskProxy : KappaProxy
{
    [SerializeField] private GameObject[] v1GameObjects;
    [SerializeField] private GameObject[] v2GameObjects;

    public void UnlockV2()
    {
        foreach (var go in v1GameObjects)
        {
            go.SetActive(false);
        }

        foreach (var go in v2GameObjects)
        {
            go.SetActive(true);
        }
    }
}
