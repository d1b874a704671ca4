/*
 * Empty abstract MonoBehaviour base that declares no members of its own.
 */
using UnityEngine;

public abstract class AnimWrapper : MonoBehaviour
{
}
