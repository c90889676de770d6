// Stand-in for UnityEngine.Transform and RectTransform (Unity engine, not rebuilt). A UI object's position
// is in screen pixels: the canvas is treated as screen space.
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get; private set; }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 lossyScale
        {
            get
            {
                if (parent == null) return localScale;
                var p = parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        /// <summary>
        /// Scales by the lossy scale and then turns by the world rotation, which matches Unity only
        /// while no rotated transform sits under a non-uniformly scaled one.
        /// </summary>
        public Vector3 TransformPoint(Vector3 local)
        {
            var s = lossyScale;
            return position + rotation * new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
        }

        public Vector3 InverseTransformPoint(Vector3 world)
        {
            var s = lossyScale;
            var v = Inverse(rotation) * (world - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        private static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parent) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            if (parent != null) parent.children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            parent = newParent;
            if (newParent != null) newParent.children.Add(this);
            else Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive) Engine.ActivationChanged(gameObject, nowActive);
        }

        public int GetSiblingIndex() => parent == null ? Engine.Roots.IndexOf(gameObject) : parent.children.IndexOf(this);

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        internal RectTransform BecomeRect()
        {
            var rect = new RectTransform
            {
                gameObject = gameObject,
                parent = parent,
                localPosition = localPosition,
                localRotation = localRotation,
                localScale = localScale
            };
            rect.children.AddRange(children);
            foreach (var child in children) child.parent = rect;
            if (parent != null) parent.children[parent.children.IndexOf(this)] = rect;
            gameObject.components[0] = rect;
            Engine.Unregister(this);
            Engine.Register(rect);
            destroyed = true;
            return rect;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>
        /// Simply the local x and y here; Unity measures it from the anchor reference point, so the
        /// two agree only when that point lies on the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// With no anchors here, the size is always sizeDelta; in Unity sizeDelta is the size only
        /// when the anchors coincide.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
