/*
 * UI object that only exposes a text label and two string fields.
 */
using TMPro;
using UnityEngine;

public class TutorialGizmo : TinyObjectUi
{
    public string labelLUID;
    public string labelFallback;
    public TextMeshPro label;
}
