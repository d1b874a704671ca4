/*
 * Static helpers that collect scene components, either by component type across a scene's root
 * hierarchies or by interface among MonoBehaviours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using DalteLix.Factory;
using Object = UnityEngine.Object;

public static class TinyTools {
    public static T[] extractComponentFromScene<T>(GameObject context) where T: Component
    {
        // Only the root objects of the context's own scene are searched, so objects in other
        // loaded scenes are not included.
        GameObject[] gol = context.scene.GetRootGameObjects();
        var list = new List<T>();
        for (int i = 0; i < gol.Length; i++)
        {
            // Passing true includes components on inactive objects.
            list.AddRange(gol[i].GetComponentsInChildren<T>(true));
        }
        return list.ToArray();
    }

    public static T[] extractInterfaceFromScene<T>(GameObject context) where T : class
    {
        GameObject[] gol = context.scene.GetRootGameObjects();
        var mobos = new List<MonoBehaviour>();
        for (int i = 0; i < gol.Length; i++)
        {
            // Here components on inactive objects are left out, unlike in the component search
            // above.
            mobos.AddRange(gol[i].GetComponentsInChildren<MonoBehaviour>());
        }
        var list = new List<T>();
        for (int i = 0; i < mobos.Count; i++)
        {
            var m = mobos[i] as T;
            if (m != null) {
                list.Add(m);
            }
        }
        return list.ToArray();
    }

    public static List<T> fetchInterfaces<T>(MonoBehaviour[] monos = null) where T : class
    {
        List<T> list = new List<T>();
        if (monos == null) {
            // With no array given, the search covers every active MonoBehaviour that is loaded.
            monos = MonoBehaviour.FindObjectsOfType<MonoBehaviour>();
        }
        var type = typeof(T);
        for (int i = 0; i < monos.Length; i++) {
            if (monos[i] is T asTarget && type.IsAssignableFrom(asTarget.GetType()))
            {
                list.Add(asTarget);
            }
        }
        return list;
    }
}
