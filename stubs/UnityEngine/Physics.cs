// Stand-in for the engine's physics: queries only, no simulation. Linecast and Raycast test the
// enabled box colliders on the mask's layers (rotation ignored); Rigidbody2D keeps its values and
// moves nothing; the host sends contacts with SendMessage.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        static List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        // Each new name gets its own layer number.
        public static int NameToLayer(string name)
        {
            // Unlike Unity, where NameToLayer gives -1 for a name that has no layer, a non-empty
            // name not yet in the list is appended here, so it gets the next free number and later
            // calls return that same number.
            int i = names.IndexOf(name);
            if (i >= 0 || string.IsNullOrEmpty(name)) return i;
            names.Add(name);
            return names.Count - 1;
        }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal bool Hit(Vector2 a, Vector2 b, out float t)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(offset);
            Vector3 half = new Vector3(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2, float.PositiveInfinity);
            return Box.Segment(a, b, c, half, out t);
        }
    }
    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
        public Transform transform { get { return gameObject.transform; } }
        public Collision2D(GameObject gameObject) { this.gameObject = gameObject; collider = gameObject.GetComponent<Collider2D>(); }
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool freezeRotation;
        public RigidbodyType2D bodyType;
        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = -5)
        {
            RaycastHit2D best = new RaycastHit2D();
            float bestT = float.PositiveInfinity;
            foreach (GameObject go in Engine.Live())
            {
                if (!go.activeInHierarchy || (layerMask & 1 << go.layer) == 0) continue;
                foreach (BoxCollider2D box in go.GetComponents<BoxCollider2D>())
                {
                    float t;
                    if (box.enabled && box.Hit(start, end, out t) && t < bestT)
                    {
                        bestT = t;
                        best = new RaycastHit2D { collider = box };
                    }
                }
            }
            return best;
        }
    }

    public class Collider : Behaviour { }
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float bestT = float.PositiveInfinity;
            foreach (GameObject go in Engine.Live())
            {
                if (!go.activeInHierarchy || (layerMask & 1 << go.layer) == 0) continue;
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    if (!box.enabled) continue;
                    Vector3 s = box.transform.lossyScale;
                    Vector3 c = box.transform.TransformPoint(box.center);
                    Vector3 half = new Vector3(Mathf.Abs(box.size.x * s.x) / 2, Mathf.Abs(box.size.y * s.y) / 2, Mathf.Abs(box.size.z * s.z) / 2);
                    float t;
                    // Unlike Unity, whose Physics.Raycast does not report a collider that contains
                    // the ray origin, a box around the origin is hit here with t = 0; the ray is
                    // also cut at a million direction lengths, so boxes farther out are missed
                    // even when maxDistance is infinite.
                    if (Box.Segment(ray.origin, ray.origin + ray.direction * 1e6f, c, half, out t))
                    {
                        float d = t * 1e6f;
                        if (d <= maxDistance && d < bestT) { bestT = d; hit = new RaycastHit { collider = box }; }
                    }
                }
            }
            return hit.collider != null;
        }
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, -5); }
    }

    static class Box
    {
        // Slab test of the segment a..b against the box at c with half sizes; t is where it enters (0 if a is inside).
        internal static bool Segment(Vector3 a, Vector3 b, Vector3 c, Vector3 half, out float t)
        {
            float t0 = 0, t1 = 1;
            t = 0;
            float[] ao = { a.x, a.y, a.z }, d = { b.x - a.x, b.y - a.y, b.z - a.z }, lo = { c.x - half.x, c.y - half.y, c.z - half.z }, hi = { c.x + half.x, c.y + half.y, c.z + half.z };
            for (int i = 0; i < 3; i++)
            {
                if (float.IsInfinity(half[i])) continue;
                if (System.Math.Abs(d[i]) < 1e-9f)
                {
                    if (ao[i] < lo[i] || ao[i] > hi[i]) return false;
                    continue;
                }
                float u = (lo[i] - ao[i]) / d[i], v = (hi[i] - ao[i]) / d[i];
                if (u > v) { float w = u; u = v; v = w; }
                t0 = System.Math.Max(t0, u);
                t1 = System.Math.Min(t1, v);
                if (t0 > t1) return false;
            }
            t = t0;
            return true;
        }
    }
}
