/*
 * Holds, beside a QTE, bridges that name source properties, a target object and property, and an
 * expression; only the data and a completeness check live here.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(QTE))]
public class QTEParamSynchronizer : MonoBehaviour
{
    public Bridge[] bridges;

    [Serializable]
    public class Bridge
    {
        public string[] sourceProps;
        public UnityEngine.Object target;
        public string targetProp;
        public string expression;

        public bool Configured()
        {
            // Unity's object test treats a destroyed target as missing; every source name must
            // also be non-blank.
            return target && !string.IsNullOrWhiteSpace(targetProp) && !string.IsNullOrWhiteSpace(expression) && sourceProps.Length > 0 && !Array.Exists(sourceProps, s => string.IsNullOrWhiteSpace(s));
        }
    }
}
