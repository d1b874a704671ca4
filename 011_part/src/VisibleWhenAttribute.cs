/*
 * Abstract base holding the controlling property's name; subclasses add a bool or string value.
 */
using UnityEngine;

public abstract class VisibleWhenAttribute : PropertyAttribute
{
	public string controllingPropertyName { get; private set; }

	protected VisibleWhenAttribute(string propertyName)
	{
		this.controllingPropertyName = propertyName;
	}
}
