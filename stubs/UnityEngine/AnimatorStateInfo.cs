// Stand-in for UnityEngine.AnimatorStateInfo: the state an Animator plays and how far it has got.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int shortNameHash, int fullPathHash, float normalizedTime, float length, bool loop)
        {
            this.shortNameHash = shortNameHash;
            this.fullPathHash = fullPathHash;
            this.normalizedTime = normalizedTime;
            this.length = length;
            this.loop = loop;
        }

        public int shortNameHash { get; }

        public int fullPathHash { get; }

        // Cycles played: 1 is the end of the first.
        public float normalizedTime { get; }

        public float length { get; }

        public bool loop { get; }

        // name is the state's own name or its path from the layer.
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == shortNameHash || hash == fullPathHash;
        }
    }
}
