/*
 * Serializable pair that links an InteractableInputSelector to a Sprite icon, set in the
 * inspector.
 */
using UnityEngine;

[System.Serializable]
public class DataInputIconCouple
{
    public InteractableInputSelector input;
    public Sprite icon;
}
