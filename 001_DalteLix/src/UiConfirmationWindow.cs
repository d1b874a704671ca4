/*
 * InfoWindow subclass adding no members, using the base prompt behaviour unchanged.
 */
using TMPro;

using UnityEngine;

public class UiConfirmationWindow : InfoWindow
{
}
