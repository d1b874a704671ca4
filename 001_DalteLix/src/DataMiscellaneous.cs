/*
 * Holds the resurrection ritual duration as a standalone balancing asset, kept non-negative by
 * Min(0).
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/Balancing/Miscellaneous", order = 1)]
public class DataMiscellaneous : DataBalancing
{
    [Header("RESURRECTION")]
    [SerializeField, Min(0)] private float _resurrectionRitualDuration = 1.5f;

    public float resurrectionRitualDuration => _resurrectionRitualDuration;
}
