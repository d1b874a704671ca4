/*
 * Holds act_log, a public method that writes a fixed message to the Unity console.
 */
using UnityEngine;

public class TestUiButtons : MonoBehaviour
{

    public void act_log()
    {
        Debug.Log("foo !");
    }
}
