/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using DalteLix.Singleton;
using UnityEngine.EventSystems;
using fwp.hardware;
using UnityEngine.InputSystem.Controls;


public class InputWrapperSwitch : MonoBehaviour
{}
