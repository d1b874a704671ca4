/*
 * Builds and drives a tabbed grid of selectable items. A subclass supplies items grouped by name,
 * a PrefabBasedItemSelectorInitializer turns each group into a tab whose grid holds one cell per
 * item, and the tabs' grids are cached so Notify accepts selection events only from them. After
 * opening, trigger bumps switch tabs, the left stick moves inside the current grid, and cell
 * changes reach the two virtual OnSelectedItemChanged hooks. Closing disposes the initializer and
 * empties the grid cache.
 */
using System;
using System.Collections.Generic;
using DalteLix.UIComponent;
using UnityEngine;

public abstract class OverlayItemSelector : OverlayMediator {

    [Header("tab")] public UIComponentTabSelector tabSelector;

    [Tooltip("view container prefab")] public GameObject tabPrefab;

    [Tooltip("element in grid")] public GameObject cellPrefab;

    [Header("grid")] private List<UIComponentGrid> grids;

    protected UIComponentGrid currentGrid;

    private ItemSelectorInitializer itemSelectorInitializer;

    /// <summary>
    /// False when GetGroupedItems returned nothing, which makes reactAfterOpening skip selection so
    /// currentGrid stays unset.
    /// </summary>
    private bool properlyInit;

    protected abstract IReadOnlyDictionary<string, (string technicalName, string localtedName, string localizedDescription, Sprite illustration)[]> GetGroupedItems();

    protected override void reactBeforeOpening() {
        base.reactBeforeOpening();

        var itemGroups = GetGroupedItems();
        // Null or empty groups stop setup here, so no initializer, grid cache or mediator link is
        // created for this opening.
        if (itemGroups == null || itemGroups.Count == 0) {
            properlyInit = false;
            Debug.LogError("items[] is null || count <= 0 ? There should be some items in " + GetType().Name, this);
            return;
        }

        properlyInit = true;
        itemSelectorInitializer = new PrefabBasedItemSelectorInitializer(tabSelector, tabPrefab.GetComponent<UIComponentTab>(), cellPrefab.GetComponent<UIComponentItem>());
        itemSelectorInitializer.Init(itemGroups);
        // Must run after Init, since the grids are read from the tabs the initializer has just
        // created.
        CacheGrids();
        tabSelector.SetMediator(this);
        if (input_bar != null) {
            input_bar.Init();
            input_bar.AppearInstantly();
        }
    }

    private void CacheGrids() {
        grids = new List<UIComponentGrid>();
        foreach (var tab in tabSelector) {
            grids.Add(tab.content);
        }
    }

    protected override void reactAfterOpening() {
        base.reactAfterOpening();
        if (!properlyInit) {
            return;
        }

        if (!tabSelector.IsVisible()) {
            tabSelector.Appear();
        }

        tabSelector.Select();
        currentGrid = FetchGridFromTabSelector();
    }

    protected override void reactAfterClosing() {
        base.reactAfterClosing();
        // Null-conditional because the initializer and the grid list exist only after a setup has
        // succeeded.
        itemSelectorInitializer?.Dispose();
        grids?.Clear();
    }

    protected override void reactTriggerBump(bool left, bool right) {
        base.reactTriggerBump(left, right);
        if (left) {
            tabSelector.MovePrevious();
        } else if (right) {
            tabSelector.MoveNext();
        }
    }

    protected override void inputHorizontal(InputJoystickSide side, int direction) {
        base.inputHorizontal(side, direction);
        if (side == InputJoystickSide.LEFT) {
            // A direction of 1 moves right and any other value moves left. Input from the right
            // stick is ignored.
            if (direction == 1) {
                currentGrid?.MoveRight();
            } else {
                currentGrid?.MoveLeft();
            }
        }
    }

    protected override void inputVertical(InputJoystickSide side, int direction) {
        base.inputVertical(side, direction);
        if (side == InputJoystickSide.LEFT) {
            if (direction == 1) {
                currentGrid?.MoveDown();
            } else {
                currentGrid?.MoveUp();
            }
        }
    }

    public override void Notify(UIComponent sender, string eventName) {
        if (eventName == "TAB_SWITCHING") {
            // grid changed
            currentGrid = FetchGridFromTabSelector();
        } else if (eventName == "CHILD_SELECTION") {
            // cell changed in grid
            if (sender is UIComponentGrid grid && IsKnown(grid)) {
                var group = tabSelector.GetCurrentTabName();
                var index = grid.GetSelectedCellIndex();
                OnSelectedItemChanged(group, index);
                OnSelectedItemChanged((UIComponentItem)grid.GetSelectedCell());
            }
        }
    }

    private UIComponentGrid FetchGridFromTabSelector() {
        return tabSelector.GetCurrentTab().content;
    }

    private bool IsKnown(UIComponentGrid grid) {
        return grids.Contains(grid);
    }

    protected virtual void OnSelectedItemChanged(string group, int index) { }

    protected virtual void OnSelectedItemChanged(UIComponentItem item) { }

    protected string GetCurrentSelectedItemGroup() {
        return tabSelector.GetCurrentTabName();
    }

    protected int GetCurrentSelectedItemIndex() {
        // Relies on currentGrid, which is set only once reactAfterOpening has followed a
        // successful setup.
        return currentGrid.GetSelectedCellIndex();
    }
}
