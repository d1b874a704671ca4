/*
 * Adds no members to its base; it only gives dialog conditions an asset-menu entry.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Lanravex/+ condev.dialog", order = 1)]
public class DataDialogCondition : DataConditionnalEvent {

}
