/*
 * Extends UIObjectListManager so that at most one item is selected. It subscribes to each item's
 * selection requests, turns the feedback off on the old item and on for the new one, and raises
 * selectionChangeListeners with the new index, or -1 when nothing is selected.
 */
using UnityEngine;

public class SelectableListManager<T>  : UIObjectListManager<T> where T : SelectableListItem
{
    public event System.Action<int> selectionChangeListeners;

    private T selectedItem;

    public SelectableListManager(Transform listTransform, System.Action<T, int> updateListItemFunction, System.Action<T> registerEventsFunction = null, System.Action<T> unregisterEventsFunction = null) : base(listTransform, updateListItemFunction, registerEventsFunction, unregisterEventsFunction)
    {
    }

    protected override void RegisterEvents(T item)
    {
        // Hooked before the base registration, so selection handling is in place for every
        // registered item.
        item.selectionChangeListeners += OnItemSelectionChange;
        base.RegisterEvents(item);
    }

    private void OnItemSelectionChange(SelectableListItem item, bool selected)
    {
        if (selected)
        {
            // Reselecting the current item changes nothing and raises no event.
            if (item != selectedItem)
            {
                ChangeSelectedItem(item);
            }
        }
        else
        {
            // A deselect request from an item that is not the current one is ignored.
            if (item == selectedItem)
            {
                ChangeSelectedItem(null);
            }
        }
    }

    private void ChangeSelectedItem(SelectableListItem newItem)
    {
        if (selectedItem != null)
        {
            selectedItem.UpdateSelectionFeedback(false);
        }


        // The as-cast yields null for an item that is not a T, which clears the selection.
        selectedItem = newItem as T;

        if (selectedItem != null)
        {
            selectedItem.UpdateSelectionFeedback(true);
        }

        if (selectionChangeListeners != null)
            selectionChangeListeners(GetSelectedItemIndex());
    }

    private int GetSelectedItemIndex()
    {
        if (selectedItem != null)
        {
            return selectedItem.GetIndex();
        }

        // -1 marks "no selection".
        return -1;
    }
}
