/*
 * Declares no members of its own and inherits everything from OisterActivityDialogsCond.
 */
using UnityEngine;

public class OisterActivityBlackboard : OisterActivityDialogsCond
{ } // OisterActivityBlackboard
