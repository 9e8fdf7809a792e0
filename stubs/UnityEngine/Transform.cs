// Stand-in for UnityEngine.Transform: position, rotation and scale in a parent/child hierarchy (a plain TRS model).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children_ = new List<Transform>();
        Transform parent_;
        Vector3 localPosition_ = Vector3.zero;
        Quaternion localRotation_ = Quaternion.identity;
        Vector3 localScale_ = Vector3.one;

        internal protected Transform() { }

        public Vector3 localPosition { get { return localPosition_; } set { localPosition_ = value; } }
        public Quaternion localRotation { get { return localRotation_; } set { localRotation_ = value; } }
        public Vector3 localScale { get { return localScale_; } set { localScale_ = value; } }
        public Vector3 localEulerAngles { get { return localRotation_.eulerAngles; } set { localRotation_ = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition_ : parent_.TransformPoint(localPosition_); }
            set { localPosition_ = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation_ : parent_.rotation * localRotation_; }
            set { localRotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get { return parent_ == null ? localScale_ : Vector3.Scale(parent_.lossyScale, localScale_); }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            var p = localRotation_ * Vector3.Scale(localScale_, position) + localPosition_;
            return parent_ == null ? p : parent_.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var p = parent_ == null ? position : parent_.InverseTransformPoint(position);
            p = Quaternion.Inverse(localRotation_) * (p - localPosition_);
            return new Vector3(Div(p.x, localScale_.x), Div(p.y, localScale_.y), Div(p.z, localScale_.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        /// <summary>
        /// Adds the vector to the local position as given, while Unity's Translate moves the
        /// transform along its own rotated axes.
        /// </summary>
        public void Translate(Vector3 translation) { localPosition_ += translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        public Transform parent { get { return parent_; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parent_ != null) t = t.parent_; return t; } }
        public int childCount { get { return children_.Count; } }
        public Transform GetChild(int index) { return children_[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parent_) return;
            var wasActive = gameObject_ != null && gameObject_.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            parent_?.children_.Remove(this);
            parent_ = parent;
            parent?.children_.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var ps = parent == null ? Vector3.one : parent.lossyScale;
                localScale_ = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            if (gameObject_ != null && wasActive != gameObject_.activeInHierarchy) EngineLoop.RefreshTree(gameObject_);
        }

        /// <summary>
        /// A root always gets 0 here and SetSiblingIndex leaves it alone, while Unity keeps an
        /// order among a scene's root objects too.
        /// </summary>
        public int GetSiblingIndex() { return parent_ == null ? 0 : parent_.children_.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parent_ == null) return;
            parent_.children_.Remove(this);
            parent_.children_.Insert(Math.Max(0, Math.Min(index, parent_.children_.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// Finds a child by name, or by a path "a/b" below this transform; where children share a name, the first
        /// that holds the rest of the path.
        public Transform Find(string n)
        {
            var slash = n.IndexOf('/');
            var part = slash < 0 ? n : n.Substring(0, slash);
            if (part.Length == 0) return slash < 0 ? this : Find(n.Substring(slash + 1));
            foreach (var c in children_)
            {
                if (c.name != part) continue;
                var found = slash < 0 ? c : c.Find(n.Substring(slash + 1));
                if (found != null) return found;
            }
            return null;
        }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.parent_) if (t == parent) return true;
            return false;
        }

        /// <summary>
        /// Walks a copy of the children, so any reparented during the loop are still visited;
        /// Unity's enumerator reads the live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return children_.ToArray().GetEnumerator(); }

        /// Stand-in hook: hands place, parent and children over to a RectTransform that replaces this transform.
        internal void ReplaceWith(Transform other)
        {
            other.localPosition_ = localPosition_;
            other.localRotation_ = localRotation_;
            other.localScale_ = localScale_;
            other.parent_ = parent_;
            // The replacement takes this transform's slot in the parent's child list, so the
            // sibling order stays the same.
            if (parent_ != null) parent_.children_[parent_.children_.IndexOf(this)] = other;
            foreach (var c in children_) { c.parent_ = other; other.children_.Add(c); }
            children_.Clear();
            parent_ = null;
            destroyed_ = true;
        }

        /// Stand-in hook: detaches from the parent without moving.
        internal void Detach() { parent_?.children_.Remove(this); parent_ = null; }
        internal void CopyPlace(Transform from)
        {
            localPosition_ = from.localPosition_;
            localRotation_ = from.localRotation_;
            localScale_ = from.localScale_;
        }
    }
}
