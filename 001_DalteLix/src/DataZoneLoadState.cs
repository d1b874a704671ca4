/*
 * Empty MonoBehaviour whose Start and Update bodies do nothing.
 */
using UnityEngine;

public class DataZoneLoadState : MonoBehaviour
{
    void Start()
    {
        
    }
    void Update()
    {
        
    }
}
