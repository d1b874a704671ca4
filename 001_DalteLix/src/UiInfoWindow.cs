/*
 * Obsolete TinyObjectUi subclass that adds no members.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Obsolete]
public class UiInfoWindow : TinyObjectUi
{
}
