// Stand-in for UnityEngine.PropertyAttribute: base of the inspector's field attributes.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class PropertyAttribute : Attribute
    {

    }
}
