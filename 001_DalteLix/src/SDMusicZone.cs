/*
 * Holds a zone's music parameters and its polygon collider. When the collider is unassigned,
 * editor validation fills it from the same GameObject.
 */
using UnityEngine;
using FMODUnity;
using DalteLix.Fader;
using TMPro;
using ab.fwp.debugor;

public class SDMusicZone : MonoBehaviour
{
    [SerializeField]
    public FmodWrapper.MusicParams musicParams;
    public PolygonCollider2D zonePolygonCollider;

    private void OnValidate()
    {
        if (zonePolygonCollider == null)
        {
            zonePolygonCollider = GetComponent<PolygonCollider2D>();
        }
    }
}
