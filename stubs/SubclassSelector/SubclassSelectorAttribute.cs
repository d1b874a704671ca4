// Stand-in for MackySoft.SerializeReferenceExtensions' SubclassSelector: an inspector attribute, editor metadata only.
using System;
using UnityEngine;

namespace MackySoft.SerializeReferenceExtensions
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class SubclassSelectorAttribute : PropertyAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    public sealed class AddTypeMenuAttribute : Attribute
    {
        /// <summary>
        /// Both arguments are dropped here; the library's attribute keeps them as MenuName and
        /// Order.
        /// </summary>
        public AddTypeMenuAttribute(string menuName, int order = 0)
        {
        }
    }
}

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public sealed class SubclassSelectorAttribute : PropertyAttribute
{
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
public sealed class AddTypeMenuAttribute : Attribute
{
    public AddTypeMenuAttribute(string menuName, int order = 0)
    {
    }
}
