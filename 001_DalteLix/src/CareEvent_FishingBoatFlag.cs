/*
 * MonoBehaviour whose Start and Update bodies are both empty.
 */
using UnityEngine;

public class CareEvent_FishingBoatFlag : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
