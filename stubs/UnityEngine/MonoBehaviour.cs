// Stand-in for UnityEngine.MonoBehaviour: a script component; the engine loop calls its lifecycle methods by name.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken_;
        internal bool enableCalled_;
        internal bool started_;
        internal readonly List<Coroutine> coroutines_ = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            coroutines_.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines_.ToArray()) if (c.routine_ == routine) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines_.ToArray()) c.Stop();
        }
    }
}
