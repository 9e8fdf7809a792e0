/*
 * Extension methods on Component, GameObject and Transform. They look up children and their
 * components by path, list or destroy the direct children, and read or overwrite a single
 * coordinate of position, local position, local Euler angles or local scale. Each setter reads the
 * current vector, replaces one component, and assigns the whole vector back, because these
 * Transform properties return copies of a struct that can't be edited in place.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Transform helpers: child lookup by path, and setting or reading single components of the
/// position, rotation and scale while keeping the others.
/// </summary>
public static class TransformEx {
    /// <summary>
    /// The T on the child at path; throws when there is no such child.
    /// </summary>
    public static T GetChildComponent<T>(this Component self, string path) where T : Component {
        // Find takes a slash path relative to this transform, so "Panel/Label" goes two levels
        // down.
        return self.transform.Find(path).GetComponent<T>();
    }

    public static T GetChildComponent<T>(this GameObject self, string path) where T : Component {
        // Forwards through the object's transform to the Component overload.
        return self.transform.GetChildComponent<T>(path);
    }

    /// <summary>
    /// Null when there is no child at path or it has no T.
    /// </summary>
    public static T GetChildComponentOrDefault<T>(this Component self, string path) where T : Component {
        var child = self.transform.Find(path);
        // Unity's == on objects also treats a destroyed child as null here.
        return child == null ? null : child.GetComponent<T>();
    }

    public static IEnumerable<Transform> GetChildren(this Component self) {
        // Enumerating a Transform gives its direct children only. ToList copies them, so callers
        // can destroy or reparent children while iterating.
        return self.transform.Cast<Transform>().ToList();
    }

    public static void DestroyChildren(this Component self) {
        // Object.Destroy takes effect at the end of the frame, so the children are still present
        // and counted until then.
        foreach (var child in self.GetChildren()) Object.Destroy(child.gameObject);
    }

    public static bool HasActiveChild(this Component self) {
        // activeSelf reads each child's own flag, so a child counts as active even while this
        // object is inactive.
        return self.GetChildren().Any(t => t.gameObject.activeSelf);
    }

    public static Vector2 GetPos2D(this Transform self) {
        // The implicit conversion to Vector2 drops z.
        return self.position;
    }

    public static void SetPos2D(this Transform self, Vector2 pos) {
        // z is kept: position (1,2,5) with pos (3,4) becomes (3,4,5).
        self.position = new Vector3(pos.x, pos.y, self.position.z);
    }

    public static Vector2 GetLocalPos2D(this Transform self) {
        return self.localPosition;
    }

    public static void SetLocalPos2D(this Transform self, Vector2 pos) {
        self.localPosition = new Vector3(pos.x, pos.y, self.localPosition.z);
    }

    public static float GetPosY(this Transform self) {
        return self.position.y;
    }

    public static void SetPosY(this Transform self, float y) {
        var p = self.position;
        self.position = new Vector3(p.x, y, p.z);
    }

    public static float GetPosZ(this Transform self) {
        return self.position.z;
    }

    public static void SetPosZ(this Transform self, float z) {
        var p = self.position;
        self.position = new Vector3(p.x, p.y, z);
    }

    public static void SetLocalPosZ(this Transform self, float z) {
        var p = self.localPosition;
        self.localPosition = new Vector3(p.x, p.y, z);
    }

    public static float GetLocalEulerAngleX(this Transform self) {
        // Unity reads the angle back from the rotation in the 0 to 360 range, so a set value of
        // -30 reads as 330.
        return self.localEulerAngles.x;
    }

    public static void SetLocalEulerAngleX(this Transform self, float x) {
        var e = self.localEulerAngles;
        self.localEulerAngles = new Vector3(x, e.y, e.z);
    }

    public static void SetLocalEulerAngleZ(this Transform self, float z) {
        var e = self.localEulerAngles;
        self.localEulerAngles = new Vector3(e.x, e.y, z);
    }

    public static void SetLocalScale2D(this Transform self, Vector2 scale) {
        self.localScale = new Vector3(scale.x, scale.y, self.localScale.z);
    }

    public static float GetLocalScaleX(this Transform self) {
        return self.localScale.x;
    }

    public static float GetLocalScaleY(this Transform self) {
        return self.localScale.y;
    }

    public static float GetLocalScaleZ(this Transform self) {
        return self.localScale.z;
    }

    public static void SetLocalScaleX(this Transform self, float x) {
        var s = self.localScale;
        self.localScale = new Vector3(x, s.y, s.z);
    }

    public static void SetLocalScaleY(this Transform self, float y) {
        var s = self.localScale;
        self.localScale = new Vector3(s.x, y, s.z);
    }

    public static void SetLocalScaleZ(this Transform self, float z) {
        var s = self.localScale;
        self.localScale = new Vector3(s.x, s.y, z);
    }

    public static T[] GetComponentsInChildrenWithoutSelf<T>(this Component self) where T : Component {
        // The true argument includes inactive children. Components on this object itself are
        // dropped, so a T on self plus one on a child gives only the child's.
        return self.GetComponentsInChildren<T>(true).Where(c => c.gameObject != self.gameObject).ToArray();
    }
}
