/*
 * Names the kinds of village event, from Tuto as 0 to Storm as 6.
 */
using UnityEngine;

public enum VillageEvent
{
    Tuto,
    HideSeek,
    Banquet,
    Fish,
    Landslide,
    Waldo,
    Storm,
 }
