// Stand-in for MackySoft.SerializeReferenceExtensions' SubclassSelector: an inspector attribute, editor metadata only.
using System;
using UnityEngine;

namespace MackySoft.SerializeReferenceExtensions
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class SubclassSelectorAttribute : PropertyAttribute
    {
    }
}

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public sealed class SubclassSelectorAttribute : PropertyAttribute
{
}
