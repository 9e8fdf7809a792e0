// Stand-in for UnityEngine.MultilineAttribute: edits a string field on several lines in the inspector.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class MultilineAttribute : PropertyAttribute
    {

    }
}
