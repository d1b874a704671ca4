/*
 * Tags a field with a Type; the constructor accepts any Type, even null.
 */
using System;

using UnityEngine;

public class EnumStringPickerAttribute : PropertyAttribute
{
	public Type enumType { get; }
	
	public EnumStringPickerAttribute (Type enumType) 
	{
		this.enumType = enumType;
	}
}
