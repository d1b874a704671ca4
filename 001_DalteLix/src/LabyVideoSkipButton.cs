/*
 * Declares an empty MonoBehaviour component that adds no behaviour of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class LabyVideoSkipButton : MonoBehaviour {}
