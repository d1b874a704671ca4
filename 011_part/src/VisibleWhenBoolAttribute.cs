using System;

using UnityEngine;

/// <summary>
/// Mainly used with bools, however can still work with enums and ints.
/// </summary>
[AttributeUsageAttribute (AttributeTargets.Field, Inherited = true)]
public class VisibleWhenBoolAttribute : VisibleWhenAttribute
{
	/// <summary>
	/// The private setter means the value is fixed once the constructor has run.
	/// </summary>
	public bool controllingPropertyValue { get; private set; }

	/// <summary>
	/// Visibility is tied to the field named by propertyName matching value; the field is shown
	/// only on that match.
	/// </summary>
	public VisibleWhenBoolAttribute(string propertyName, bool value) : base(propertyName)
	{
		controllingPropertyValue = value;
	}
}
