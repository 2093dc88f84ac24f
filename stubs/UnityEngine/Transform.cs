// Stand-in for Unity's Transform and RectTransform (engine, not rebuilt): local values stored, world values composed
// from the parents with translation, scale and rotation about y.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 euler;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get => euler;
            set => euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
        }

        static float Wrap(float a) { a %= 360f; return a < 0f ? a + 360f : a; }

        public Transform parent { get => parentT; set => SetParent(value); }

        /// <summary>
        /// Local values are kept, so the world position moves with the new parent. Unity's
        /// SetParent and parent setter keep the world position by default.
        /// </summary>
        public void SetParent(Transform p)
        {
            var before = Engine.Subtree(gameObject).Where(g => g.activeInHierarchy).ToList();
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            Engine.Refresh(gameObject, before);
        }

        public Transform GetChild(int index) => children[index];

        float worldYaw => euler.y + (parentT == null ? 0f : parentT.worldYaw);

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = parentT == null ? Vector3.one : parentT.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        static Vector3 Yaw(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad, c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c + v.z * s, v.y, -v.x * s + v.z * c);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            return position + Yaw(new Vector3(p.x * s.x, p.y * s.y, p.z * s.z), worldYaw);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Yaw(p - position, -worldYaw);
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles
        {
            get => parentT == null ? euler : parentT.eulerAngles + euler;
            set => localEulerAngles = parentT == null ? value : value - parentT.eulerAngles;
        }

        public Vector3 forward
        {
            get
            {
                Vector3 e = eulerAngles * Mathf.Deg2Rad;
                return new Vector3(Mathf.Sin(e.y) * Mathf.Cos(e.x), -Mathf.Sin(e.x), Mathf.Cos(e.y) * Mathf.Cos(e.x));
            }
        }

        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            float flat = Mathf.Sqrt(d.x * d.x + d.z * d.z);
            eulerAngles = new Vector3(-Mathf.Atan2(d.y, flat) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0f);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// anchoredPosition here is just the x and y of localPosition, and sizeDelta, anchors and
        /// offsets are stored values that move nothing. Unity measures anchoredPosition from the
        /// anchors and pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }
}
