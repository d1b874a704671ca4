/*
 * Field-only, inheritable attribute that pairs a controlling property name with a value held as a
 * string.
 */
using System;

using UnityEngine;

[AttributeUsageAttribute (AttributeTargets.Field, Inherited = true)]
public class VisibleWhenEnumAttribute : VisibleWhenAttribute
{
	public string controllingPropertyValue { get; private set; }

	public VisibleWhenEnumAttribute(string propertyName, string value) : base(propertyName)
	{
		controllingPropertyValue = value;
	}
}
