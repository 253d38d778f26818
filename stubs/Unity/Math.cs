// Stand-in for the Unity engine (not Unity): transforms and the value types the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A translation-only hierarchy: world position is the sum of the local positions.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Vector3 m_LocalScale = new Vector3(1, 1, 1);
        [SerializeField] internal float m_Angle;

        public Transform parent
        {
            get;
            private set;
        }

        public Transform root => parent == null ? this : parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => parent == null ? m_LocalPosition : parent.position + m_LocalPosition;
            set => m_LocalPosition = parent == null ? value : value - parent.position;
        }

        internal Vector3 lossyScale
        {
            get
            {
                var s = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
                return new Vector3(Mathf.Abs(s.x * m_LocalScale.x), Mathf.Abs(s.y * m_LocalScale.y), Mathf.Abs(s.z * m_LocalScale.z));
            }
        }

        public void SetParent(Transform newParent)
        {
            var world = position;
            var was = gameObject.activeInHierarchy;
            Detach();
            if (newParent == null)
                Engine.roots.Add(gameObject);
            else
                Attach(newParent);
            position = world;
            Engine.ActivityChanged(gameObject, was);
        }

        internal void Attach(Transform newParent)
        {
            parent = newParent;
            newParent.children.Add(this);
        }

        internal void Detach()
        {
            parent?.children.Remove(this);
            parent = null;
            Engine.roots.Remove(gameObject);
        }

        /// <summary>
        /// Only zAngle is kept here; Unity also turns about x and y, which this stub drops.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => m_Angle += zAngle;

        /// <summary>
        /// Only the z part of the axis counts here, unlike Unity, which turns about any axis.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) => m_Angle += angle * axis.z;

        /// <summary>Turns the position about the point, in the screen's plane.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var radians = angle * axis.z * MathF.PI / 180;
            var offset = position - point;
            var cos = MathF.Cos(radians);
            var sin = MathF.Sin(radians);
            position = point + new Vector3(offset.x * cos - offset.y * sin, offset.x * sin + offset.y * cos, offset.z);
            m_Angle += angle * axis.z;
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField] internal Vector2 m_SizeDelta, m_Pivot, m_AnchoredPosition;

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        /// <summary>
        /// Each part must match exactly here, unlike Unity, whose == also holds for vectors that
        /// differ by a tiny rounding error.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            return a + (b - a) * t;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color gray => new Color(.5f, .5f, .5f);
        public static Color darkGreen => new Color(0, .39f, 0);
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Contains(Vector3 point) =>
            point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Abs(float f) => MathF.Abs(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>An int from min up to max, max excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Straight lines between the keys.</summary>
    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float time)
        {
            if (time <= keys[0].time)
                return keys[0].value;
            for (var i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
            }
            return keys[^1].value;
        }
    }
}
