/*
 * Data-free property attribute whose type alone tags a field for a drawer.
 */
using UnityEngine;

public class BiomeStringPickerAttribute : PropertyAttribute
{
}
