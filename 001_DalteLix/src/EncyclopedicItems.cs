/*
 * Obsolete asset holding a list of encyclopedia signatures.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Obsolete]
[CreateAssetMenu(menuName = "Lanravex/Collections/new encyclopedic items[]", order = 1)]
public class EncyclopedicItems : ScriptableObject
{
    // To not use anymore 
    public SignatureEncyclopedia[] itemsList;

    /// <summary>
    /// Returns a new array, so resizing or reassigning it leaves itemsList unchanged; a null
    /// itemsList makes AddRange throw.
    /// </summary>
    public SignatureEncyclopedia[] getItems()
    {
        var duped = new List<SignatureEncyclopedia>();
        duped.AddRange(itemsList);
        return duped.ToArray();
    }
}
