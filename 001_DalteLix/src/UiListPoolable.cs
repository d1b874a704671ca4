/*
 * Keeps one clone of a template component for each identifier under a transform. The constructor
 * takes the first T among the children, inactive ones included, as the template and deactivates
 * it. CheckQuantity then reconciles the list with a set of identifiers: items whose identifier is
 * gone are destroyed, and a clone is added for each new identifier. clear reconciles against an
 * empty set.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiListPoolable<T> where T : Component
{
    public class ItemWrapper
    {
        public string     identifier;

        public T item;
    }

    public int Count => items.Count;

    private T                            poolObject;
    private Transform                    carryTransform;
    private List<UiListPoolable<T>.ItemWrapper> items;

    public UiListPoolable(Transform listTransform)
    {
        carryTransform = listTransform;

        // The transform must hold at least one T, or subitems[0] throws.
        T[] subitems = carryTransform.GetComponentsInChildren<T>(true);

        poolObject = subitems[0];
        poolObject.gameObject.SetActive(false);

        items = new List<UiListPoolable<T>.ItemWrapper>();
    }

    public void clear()
    {
        CheckQuantity(new string[0]);
    }

    private ItemWrapper Copy(string id)
    {
        var go = UnityEngine.Object.Instantiate(poolObject, carryTransform);
        go.gameObject.SetActive(true);

        return new UiListPoolable<T>.ItemWrapper()
        {
            identifier = id,
            item = go
        };
    }

    public UiListPoolable<T>.ItemWrapper Get(string id)
    {
        // First throws InvalidOperationException when no item has this identifier.
        return items.First(x => x.identifier == id);
    }

    public void CheckQuantity(string[] identifiers)
    {
        // Example: items [a, b] with identifiers [b, c] destroy a and then append a clone for c,
        // giving [b, c]. Existing items are never reordered.
        for (int i = 0; i < items.Count; i++)
        {
            if (identifiers.Any(x => x == items[i].identifier) == false)
            {
                destroyItem(items[i].item.gameObject);
                items.RemoveAt(i);
                // Steps back so the item that moved into this index after RemoveAt is checked too.
                i--;
            }
        }

        for (int i = 0; i < identifiers.Length; i++)
        {
            // A duplicate identifier in the input produces only one item.
            if (items.Any(x => x.identifier == identifiers[i]) == false)
            {
                var n = Copy(identifiers[i]);
                items.Add(n);
            }
        }
    }

    void destroyItem(GameObject itemGo)
    {
        if (itemGo == null)
            return;

        if (itemGo == poolObject.gameObject)
            return;

        // In the editor outside play mode, the item leaves the list but its GameObject is not
        // destroyed.
        if (!Application.isEditor || Application.isPlaying)
        {
            GameObject.Destroy(itemGo);
        }
    }
}
