/*
 * Data-free property attribute marking a string field for a custom drawer.
 */
using UnityEngine;

public class GameplayEventStringPickerAttribute : PropertyAttribute
{
}
