/*
 * Base for objects that add their subclass's chosen signatures to the encyclopedia, both when
 * built and during local debug setup.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Events;

public abstract partial class EncyclopedicItemsLoader<T>
    : TiniesObject where T : SignatureEncyclopedia
{
    /// <summary>
    /// Called again on each load path; items already unlocked are ignored by AddItem, so a double
    /// load adds nothing twice.
    /// </summary>
    protected abstract T[] GetRandomItems();

    protected override void build()
    {
        base.build();
        LoadItems();
    }

    protected override void setupLocalDebug()
    {
        base.setupLocalDebug();
        LoadItems();
    }

    private void LoadItems()
    {
        foreach (T item in GetRandomItems())
        {
            Encyclopedia.Instance.AddItem(item);
        }
    }
}
