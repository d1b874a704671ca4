/*
 * Data-free property attribute tagging a string field for a picker drawer.
 */
using UnityEngine;

public class MiomeStringPickerAttribute : PropertyAttribute
{
}
