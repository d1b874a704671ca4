/*
 * Supplies tabs and cells by cloning the given prefabs with Object.Instantiate, and disposes by
 * disposing the selector it was built with.
 */
using DalteLix.UIComponent;
using UnityEngine;

public class PrefabBasedItemSelectorInitializer: ItemSelectorInitializer
{
    private UIComponentTab  tabPrefab;
    private UIComponentItem cellPrefab;

    public PrefabBasedItemSelectorInitializer(
        UIComponentTabSelector selector,
        UIComponentTab         tabPrefab,
        UIComponentItem        cellPrefab
    )
        : base(selector)
    {
        this.tabPrefab  = tabPrefab;
        this.cellPrefab = cellPrefab;
    }

    /// <summary>
    /// Swapping the cell prefab only changes cells created after this call, for example by a later
    /// Init; cells that already exist keep the old prefab.
    /// </summary>
    public void SetCellPrefab(UIComponentItem cellPrefab)
    {
        this.cellPrefab = cellPrefab;
    }
    
    protected override UIComponentTab CreateTab()
    {
        return Object.Instantiate(tabPrefab);
    }

    protected override UIComponentItem CreateCell()
    {
        return Object.Instantiate(cellPrefab);
    }

    public override void Dispose()
    {
        selector.Dispose();
    }
}
