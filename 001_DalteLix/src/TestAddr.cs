/*
 * When Unity starts this component, the Start coroutine waits one frame and then finishes without
 * doing anything else.
 */
using System.Collections;
using UnityEngine;


public class TestAddr : MonoBehaviour
{

    IEnumerator Start()
    {
        yield return null;
    }

}
