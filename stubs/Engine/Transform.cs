/*
 * Stand-in for the Unity engine (not Unity's code): Transform and RectTransform. Every object's
 * transform is a RectTransform; positions, rotations and scales are local, and the world values
 * are worked out through the parents. Find on an object from a prefab makes a missing child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;
        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }
        public Transform root { get { return parentValue == null ? this : parentValue.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
        public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotationValue = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); } }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }
        /// <summary>Setting it turns the object about z so that its up points along the value.</summary>
        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            // Only the z angle is set here, from x and y: z is ignored, and a value with zero x
            // and y leaves the rotation as it was. Unity sets rotation to
            // Quaternion.FromToRotation(Vector3.up, value), which can also tilt the object out of
            // the plane.
            set { if (value.x != 0f || value.y != 0f) rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localRotationValue * Vector3.Scale(localScaleValue, p) + localPositionValue;
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = parentValue == null ? p : parentValue.InverseTransformPoint(p);
            Vector3 unrotated = Quaternion.Inverse(localRotationValue) * (local - localPositionValue);
            return new Vector3(Div(unrotated.x, localScaleValue.x), Div(unrotated.y, localScaleValue.y), Div(unrotated.z, localScaleValue.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
        public void Rotate(Vector3 eulers) { localRotationValue = localRotationValue * Quaternion.Euler(eulers); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScaleValue = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool now = gameObject.activeInHierarchy;
            if (!was && now) Lifecycle.Activate(gameObject);
            else if (was && !now) Lifecycle.Deactivate(gameObject);
        }
        internal void SetParentRaw(Transform p)
        {
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = p;
            var go = gameObject;
            if (p != null)
            {
                p.children.Add(this);
                GameObject.Roots.Remove(go);
                go.inScene = p.gameObject.inScene;
                if (p.gameObject.lenient) go.lenient = true;
            }
            else if (go.inScene && !go.destroyed && !GameObject.Roots.Contains(go)) GameObject.Roots.Add(go);
        }
        internal void CopyLocal(Transform t)
        {
            localPositionValue = t.localPositionValue;
            localRotationValue = t.localRotationValue;
            localScaleValue = t.localScaleValue;
            if (this is RectTransform r && t is RectTransform s) r.CopyRect(s);
        }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place in this stub, unlike Unity, where SetSiblingIndex also
            // reorders the root objects of a scene.
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Math.Max(0, Math.Min(index, parentValue.children.Count)), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>Finds a child by name or by a path of names; on an object from a prefab a
        /// missing child is made, as a stand-in for the missing prefab.</summary>
        public Transform Find(string path)
        {
            Transform t = FindStrict(path);
            if (t != null || !gameObject.lenient || string.IsNullOrEmpty(path)) return t;
            Transform at = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = at.children.FirstOrDefault(c => c.name == part);
                if (next == null)
                {
                    var go = new GameObject(part, false, true);
                    go.transform.SetParentRaw(at);
                    next = go.transform;
                }
                at = next;
            }
            return at;
        }
        internal Transform FindStrict(string path)
        {
            if (string.IsNullOrEmpty(path)) return this;
            Transform at = this;
            foreach (string part in path.Split('/'))
            {
                at = at.children.FirstOrDefault(c => c.name == part);
                if (at == null) return null;
            }
            return at;
        }

        internal IEnumerable<Transform> Descendants()
        {
            yield return this;
            foreach (var c in children.ToArray())
                foreach (var d in c.Descendants()) yield return d;
        }
        public new T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Descendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }
        public new T GetComponentInParent<T>()
        {
            // Inactive parents are searched too in this stub, unlike Unity, whose
            // GetComponentInParent<T>() returns only components on active objects.
            for (Transform t = this; t != null; t = t.parentValue)
            {
                T c = t.gameObject.components.OfType<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default(T);
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>UI positions are screen pixels here (an overlay canvas of the screen's size).</summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 s = rect.lossyScale;
            // cam is ignored and rotation is not applied in this stub; Unity uses the camera to
            // map the point for canvases drawn by a camera, null standing for an overlay canvas.
            Vector2 p = screenPoint - (Vector2)rect.position, size = Vector2.Scale(rect.sizeDelta, s);
            return p.x >= -rect.pivot.x * size.x && p.x <= (1f - rect.pivot.x) * size.x && p.y >= -rect.pivot.y * size.y && p.y <= (1f - rect.pivot.y) * size.y;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition
        {
            // There are no anchors in this stub, so this is just localPosition's x and y. In Unity
            // it is measured from the anchors' reference point and matches localPosition only when
            // that point is the parent's pivot.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
        /// <summary>The lower left and upper right corners from the anchor point.</summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { Vector2 d = value - offsetMin; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); sizeDelta -= d; }
        }
        public Vector2 offsetMax
        {
            get { return offsetMin + sizeDelta; }
            set { Vector2 d = value - offsetMax; anchoredPosition += Vector2.Scale(d, pivot); sizeDelta += d; }
        }
        internal void CopyRect(RectTransform s)
        {
            sizeDelta = s.sizeDelta;
            pivot = s.pivot;
        }
    }
}
