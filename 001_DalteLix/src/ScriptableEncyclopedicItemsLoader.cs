/*
 * Serves the inspector-assigned items to EncyclopedicItemsLoader, copying them into a new array on
 * each call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScriptableEncyclopedicItemsLoader : EncyclopedicItemsLoader<SignatureEncyclopedia>
{

    public SignatureEncyclopedia[] items;

    protected override SignatureEncyclopedia[] GetRandomItems()
    {
        List<SignatureEncyclopedia> l = new();
        // Order is kept, and a null items array throws.
        foreach(SignatureEncyclopedia s in items)
        {
            l.Add(s);
        }
        return l.ToArray();
    }
}
