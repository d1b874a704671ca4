/*
 * Component with a parameterless play method whose body is empty, so calling it has no effect.
 */
using UnityEngine;

public class TeaFootstep : MonoBehaviour
{
	public void play()
	{
	}
}
