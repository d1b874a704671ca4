/*
 * Builds a tab selector from a dictionary keyed by tab name, where each value is an array of (uid,
 * name, description, icon) tuples. Init first runs selector.Init, then creates one tab per key
 * with CreateTab and feeds them to the selector. It then walks the selector's tabs, builds one
 * cell per tuple with CreateCell, and feeds those cells to that tab's content. Subclasses decide
 * how tabs and cells are instantiated and what Dispose releases.
 */
using System;
using System.Collections.Generic;
using DalteLix.UIComponent;
using UnityEngine;

public abstract class ItemSelectorInitializer: IDisposable
{
    protected UIComponentTabSelector selector { get; private set; }

    protected ItemSelectorInitializer(UIComponentTabSelector selector)
    {
        this.selector = selector;
    }

    public void Init(IReadOnlyDictionary<string, (string, string, string, Sprite)[]> items)
    {
        selector.Init();
        
        FeedTabSelectorWith(selector, items.Keys);
        FeedTabsWith(selector, items);
    }

    protected abstract UIComponentTab CreateTab();
    protected abstract UIComponentItem CreateCell();
    public abstract void Dispose();
    
    private void FeedTabSelectorWith(
        UIComponentTabSelector selector,
        IEnumerable<string>    tabNames
    )
    {
        Dictionary<string, UIComponentTab> tabs = new();

        foreach (string tabName in tabNames)
        {
            UIComponentTab fabrikTab = CreateTab();
            // Each tab's GameObject is named after its key, so the key "tools" gives "tab-tools".
            fabrikTab.name = "tab-" + tabName;
            tabs.Add(tabName, fabrikTab);
        }
        
        selector.Feed(tabs);
    }

    private void FeedTabsWith(
        UIComponentTabSelector tabSelector,
        IReadOnlyDictionary<string, (string, string, string, Sprite)[]> items
    )
    {
        // The key enumerator is advanced by hand, once per tab, so tabs and keys are paired by
        // position: the nth tab the selector enumerates gets the items of the nth key.
        var tabNames = items.Keys.GetEnumerator();

        foreach (UIComponentTab tab in tabSelector)
        {
            tabNames.MoveNext();

            List<UIComponent> components = new();

            // Tuple elements are read by position as uid, name, description and icon, in the order
            // SetContent takes them.
            foreach ((string uid, string name, string description, Sprite icon) in items[tabNames.Current])
            {
                UIComponentItem fabrikItem = CreateCell();
                fabrikItem.SetContent(uid, name, description, icon);
                components.Add(fabrikItem);
            }

            tab.content.Feed(components);
        }
    }
}
