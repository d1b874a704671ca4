/*
 * Sets one colour on every sprite renderer in a fixed array through a write-only property; nothing
 * is read back.
 */
using FMODUnity;
using UnityEngine;

public class ColorGroup : MonoBehaviour
{
    [SerializeField] private bool exclude;
    [SerializeField, VisibleWhenBool("exclude", true)] private string excludePattern;
    [SerializeField] private SpriteRenderer[] _renderers;

    public Color color
    {
        set
        {
            // Each renderer gets the same value; an empty array changes nothing.
            foreach(var r in _renderers) r.color = value;
        }
    }
    private void Awake()
    {
    }
}
