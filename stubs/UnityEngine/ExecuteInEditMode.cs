// Stand-in for UnityEngine.ExecuteInEditMode: lets a script run in the editor (the stand-in has no editor).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {

    }
}
