// Stand-in for UnityEngine.RectTransform: a transform with a rectangle laid out by anchors, pivot and size.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 anchorMin_ = new Vector2(0.5f, 0.5f);
        Vector2 anchorMax_ = new Vector2(0.5f, 0.5f);
        Vector2 pivot_ = new Vector2(0.5f, 0.5f);
        Vector2 sizeDelta_ = new Vector2(100f, 100f);

        public Vector2 anchorMin { get { return anchorMin_; } set { var p = anchoredPosition; anchorMin_ = value; anchoredPosition = p; } }
        public Vector2 anchorMax { get { return anchorMax_; } set { var p = anchoredPosition; anchorMax_ = value; anchoredPosition = p; } }
        public Vector2 pivot { get { return pivot_; } set { var p = anchoredPosition; pivot_ = value; anchoredPosition = p; } }
        public Vector2 sizeDelta { get { return sizeDelta_; } set { sizeDelta_ = value; } }

        Rect ParentRect { get { return parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f); } }
        Vector2 AnchorReference
        {
            get
            {
                var r = ParentRect;
                return r.position + Vector2.Scale(r.size, anchorMin_ + Vector2.Scale(anchorMax_ - anchorMin_, pivot_));
            }
        }

        public Rect rect
        {
            get
            {
                var size = Vector2.Scale(ParentRect.size, anchorMax_ - anchorMin_) + sizeDelta_;
                return new Rect(-pivot_.x * size.x, -pivot_.y * size.y, size.x, size.y);
            }
        }

        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference; }
            set { var p = AnchorReference + value; localPosition = new Vector3(p.x, p.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var p = anchoredPosition; return new Vector3(p.x, p.y, localPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta_, pivot_); }
            set
            {
                var offset = value - offsetMin;
                sizeDelta_ -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot_);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta_, Vector2.one - pivot_); }
            set
            {
                var offset = value - offsetMax;
                sizeDelta_ += offset;
                anchoredPosition += Vector2.Scale(offset, pivot_);
            }
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            // An array of fewer than four elements throws here; Unity logs an error and leaves the
            // array alone.
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }
}
