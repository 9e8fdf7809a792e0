// Stand-in for UnityEngine.AnimationEvent: a named call at a time in an animation clip.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public string stringParameter = string.Empty;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;

        // The parameter a receiving method of one parameter of this type is given.
        internal object ParameterFor(Type type)
        {
            if (type == typeof(string)) return stringParameter;
            if (type == typeof(float)) return floatParameter;
            if (type == typeof(int)) return intParameter;
            return type == typeof(AnimationEvent) ? this : (object)objectReferenceParameter;
        }
    }
}
