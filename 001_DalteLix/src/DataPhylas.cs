/*
 * getRef finds a prefab by case-insensitive substring of its name. The first entry whose lowercase
 * name contains the key wins, so "tree" matches "BigTree" if it is listed before "Tree". With no
 * match it logs an error and returns null.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Engine/new phylas", order = 1)]
public class DataPhylas : ScriptableObject
{
    public GameObject[] phylas;

	public GameObject getRef(string enumValue)
    {
        var val = enumValue;
        val = val.ToLower();
        for (int c = 0; c < phylas.Length; c++)
        {
            if (phylas[c].name.ToLower().Contains(val))
            {
                return phylas[c].gameObject;
            }
        }

        Debug.LogError($"{val} not found in {GetType()} ; array x{phylas.Length}");
        return null;
    }
}
