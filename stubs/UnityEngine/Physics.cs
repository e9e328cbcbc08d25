// Stand-in for the Unity engine's 2D physics: circle colliders in world space, trigger messages,
// raycasts and linecasts with layer masks, and layer names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's 2D physics with circles only: a raycast returns the nearest live circle on
    /// the mask, and each step reports pairs that newly overlap.
    /// </summary>
    public class Collider2D : Behaviour
    {
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy && !gameObject.isPrefab;

        internal virtual void WorldCircle(out Vector2 center, out float radius)
        {
            center = transform.position;
            radius = 0f;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] float radiusValue = 0.5f;
        [SerializeField] Vector2 offsetValue;

        public float radius
        {
            get { return radiusValue; }
            set { radiusValue = value; }
        }

        public Vector2 offset
        {
            get { return offsetValue; }
            set { offsetValue = value; }
        }

        internal override void WorldCircle(out Vector2 center, out float worldRadius)
        {
            center = transform.TransformPoint(offsetValue);
            Vector3 scale = transform.lossyScale;
            worldRadius = radiusValue * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
        }
    }

    /// <summary>
    /// Unlike Unity's, it carries only point and collider, with no distance, normal or fraction.
    /// </summary>
    public struct RaycastHit2D
    {
        public Vector2 point { get; internal set; }
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>A zero direction tests the origin point alone.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            float bestT = float.MaxValue;
            float length = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            Vector2 d = length > 0f ? direction / length : Vector2.zero;
            foreach (Collider2D c in Engine.colliders)
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                c.WorldCircle(out Vector2 center, out float r);
                Vector2 f = origin - center;
                float inside = f.x * f.x + f.y * f.y - r * r;
                float t;
                if (inside <= 0f)
                {
                    t = 0f;
                }
                else
                {
                    if (length == 0f)
                        continue;
                    float b = f.x * d.x + f.y * d.y;
                    float disc = b * b - inside;
                    if (disc < 0f)
                        continue;
                    t = -b - (float)Math.Sqrt(disc);
                    if (t < 0f || t > distance)
                        continue;
                }
                if (t < bestT)
                {
                    bestT = t;
                    best = new RaycastHit2D { point = origin + d * t, collider = c };
                }
            }
            return best;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            Vector2 delta = end - start;
            return Raycast(start, delta, (float)Math.Sqrt(delta.x * delta.x + delta.y * delta.y), layerMask);
        }

        /// <summary>Sends OnTriggerEnter2D for each pair of colliders that began to overlap since the last step,
        /// to the scripts of each side's object and its parents.</summary>
        internal static void Step()
        {
            var live = Engine.colliders.FindAll(c => c.Live);
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                live[i].WorldCircle(out Vector2 ci, out float ri);
                for (int j = i + 1; j < live.Count; j++)
                {
                    live[j].WorldCircle(out Vector2 cj, out float rj);
                    Vector2 gap = ci - cj;
                    // Unity sends trigger messages only when a collider is marked isTrigger and a
                    // Rigidbody2D takes part; here any two overlapping live circles count,
                    // including circles whose edges just touch.
                    if (gap.x * gap.x + gap.y * gap.y > (ri + rj) * (ri + rj))
                        continue;
                    var pair = (live[i], live[j]);
                    now.Add(pair);
                    if (!touching.Contains(pair))
                        entered.Add(pair);
                }
            }
            touching = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                Notify(a, b);
                Notify(b, a);
            }
        }

        static void Notify(Collider2D self, Collider2D other)
        {
            if (!self.Live || !other.Live)
                return;
            for (Transform t = self.transform; t != null; t = t.parentTransform)
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (c is MonoBehaviour b && !b.destroyed)
                        Engine.Send(b, "OnTriggerEnter2D", other);
                }
            }
        }
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        static readonly List<string> added = new List<string>();

        internal static void Reset() => added.Clear();

        /// <summary>Unity's built-in layers keep their numbers; other names are numbered from 8 in the order
        /// first asked.</summary>
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a name with no layer; this one never fails and hands out a new
            // number instead.
            int index = Array.IndexOf(builtIn, layerName);
            if (index >= 0)
                return index;
            if (!added.Contains(layerName))
                added.Add(layerName);
            return 8 + added.IndexOf(layerName);
        }
    }
}
