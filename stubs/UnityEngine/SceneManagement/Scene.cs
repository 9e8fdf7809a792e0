// Stand-in for UnityEngine.SceneManagement.Scene: a scene by name; the stand-in loads no content for it.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        readonly string name_;

        internal Scene(string name) { name_ = name; }

        public string name { get { return name_; } }
        public bool isLoaded { get { return name_ != null && SceneManager.IsLoaded(name_); } }
        public bool IsValid() { return name_ != null; }

        /// <summary>
        /// Equal by name here; Unity compares handles, so two copies of one scene differ.
        /// </summary>
        public static bool operator ==(Scene a, Scene b) { return a.name_ == b.name_; }
        public static bool operator !=(Scene a, Scene b) { return a.name_ != b.name_; }
        public bool Equals(Scene other) { return name_ == other.name_; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return name_ == null ? 0 : name_.GetHashCode(); }
    }
}
