// Stand-in for UnityEngine.AnimationEvent: a named call at a time in an animation clip.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }
}
