/*
 * Keeps the UI items under a parent transform in step with a required count. The first child
 * component found is the template: it is never destroyed, is hidden when the count is zero, and is
 * cloned when more items are needed. UpdateList refreshes each used item through the update
 * callback, and the register and unregister callbacks run as clones are created or removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIObjectListManager<T> where T : Component
{
    private Transform listTransform;
    private List<T> items;

    private event Action<T, int> updateListItemFunction;
    private event Action<T> registerEventsFunction;
    private event Action<T> unregisterEventsFunction;

    public UIObjectListManager(Transform listTransform, Action<T, int> updateListItemFunction, Action<T> registerEventsFunction = null, Action<T> unregisterEventsFunction = null)
    {
        this.listTransform = listTransform;
        this.updateListItemFunction = updateListItemFunction;
        this.registerEventsFunction = registerEventsFunction;
        this.unregisterEventsFunction = unregisterEventsFunction;

        this.items = new List<T>();
        // Inactive children are included, and at least one must exist because the first one is
        // registered straight away.
        this.items.AddRange(listTransform.GetComponentsInChildren<T>(true));
        RegisterEvents(items[0]);
    }

    public int GetItemCount()
    {
        return items.Count;
    }

    public T GetItem(int i)
    {
        return items[i];
    }

    public void clear()
    {
        UpdateList(0);
        for (int last = 999; listTransform.childCount > 1 && last > 0; --last)
        {
            GameObject go = listTransform.GetChild(1).gameObject;
            destroyItem(go);
        }
    }

    protected virtual void RegisterEvents(T item)
    {
        registerEventsFunction?.Invoke(item);
    }

    public void UpdateList(int itemCount)
    {
        // With 3 items, UpdateList(5) refreshes indices 0 to 2 and clones 3 and 4, while
        // UpdateList(1) refreshes index 0 and removes 2 and then 1.
        items[0].gameObject.SetActive(itemCount > 0);

        int count = Mathf.Min(itemCount, items.Count);
        for (int i = 0; i < count; ++i)
        {
            updateListItemFunction?.Invoke(items[i], i);
        }

        if (itemCount > items.Count)
        {
            for (int i = count; i < itemCount; ++i)
            {
                T newItem = GameObject.Instantiate(items[0], listTransform);
                items.Add(newItem);
                updateListItemFunction?.Invoke(newItem, i);
                RegisterEvents(newItem);
            }
        }
        else
        {
            // Keeps at least the template, even when the count is 0.
            count = Mathf.Max(1, count);
            for (int i = items.Count - 1; i >= count; --i)
            {
                if (items[i] == null)
                {
                    // Null entries are skipped and stay in the list.
                    continue;
                }
                unregisterEventsFunction?.Invoke(items[i]);
                destroyItem(items[i].gameObject);
                items.RemoveAt(i);
            }
        }
    }

    private void destroyItem(GameObject itemGo)
    {
        if (itemGo == null) { return; }
        // Objects are destroyed in builds and in play mode only; in the editor outside play mode
        // they are left in place.
        if (!Application.isEditor || Application.isPlaying)
        {//nothing to do in edit mode
            GameObject.Destroy(itemGo);
        }
    }
}
