/*
 * Tests whether a reference is null, counting a destroyed Unity object as null through its
 * overloaded equality, even when it is passed as a plain object.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = System.Object;
using Random = UnityEngine.Random;

public static class TiniesTools
{
    public static bool IsNull(object o)
    {
        if (o == null)
            return true;

        var unityObjection = o as UnityEngine.Object;
        if (unityObjection != null && unityObjection == null)
            return true;

        // A destroyed Unity object returns true here through the overloaded operator.
        if (o is UnityEngine.Object && o as UnityEngine.Object == null)
            return true;

        return false;
    }
}
