/*
 * Serializable pairing of a data signature with its UI view, marked obsolete.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Obsolete]
[Serializable]
public class DataSelectorItem {
    [Header("identity")] public DataSignature card;
    public SignatureUi ui;
}
