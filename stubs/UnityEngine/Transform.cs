// Stand-in for the engine's Transform and RectTransform: a parent/child tree whose world position,
// scale and z rotation compose through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform own_parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return own_parent; }
            set { SetParent(value); }
        }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            float rot = eulerAngles.z;
            if (own_parent != null) own_parent.children.Remove(this);
            own_parent = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                eulerAngles = new Vector3(localEulerAngles.x, localEulerAngles.y, rot);
            }
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Transform root { get { Transform t = this; while (t.own_parent != null) t = t.own_parent; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }
        public void SetSiblingIndex(int i)
        {
            if (own_parent == null) return;
            own_parent.children.Remove(this);
            own_parent.children.Insert(Mathf.Clamp(i, 0, own_parent.children.Count), this);
        }

        // Paths like "a/b"; inactive children are found too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children) if (!c.destroyed && c.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 lossyScale
        {
            get
            {
                if (own_parent == null) return localScale;
                Vector3 p = own_parent.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }
        public Vector3 position
        {
            get { return own_parent == null ? localPosition : own_parent.TransformPoint(localPosition); }
            set { localPosition = own_parent == null ? value : own_parent.InverseTransformPoint(value); }
        }
        public Vector3 eulerAngles
        {
            get
            {
                if (own_parent == null) return localEulerAngles;
                return new Vector3(localEulerAngles.x, localEulerAngles.y, Wrap(own_parent.eulerAngles.z + localEulerAngles.z));
            }
            set
            {
                float pz = own_parent == null ? 0 : own_parent.eulerAngles.z;
                localEulerAngles = new Vector3(value.x, value.y, Wrap(value.z - pz));
            }
        }
        static float Wrap(float a) { a %= 360; return a < 0 ? a + 360 : a; }
        public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } set { eulerAngles = value.eulerAngles; } }

        public Vector3 TransformPoint(Vector3 local)
        {
            Vector3 s = lossyScale;
            Vector3 scaled = new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
            return position + rotation * scaled;
        }
        public Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 d = Quaternion.Euler(0, 0, -eulerAngles.z) * (world - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        public void Translate(Vector3 v) { Translate(v, Space.Self); }
        public void Translate(Vector3 v, Space space)
        {
            position += space == Space.World ? v : rotation * v;
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(float x, float y, float z, Space space) { Translate(new Vector3(x, y, z), space); }
        /// <summary>
        /// Unlike Unity, which turns the transform about its own axes using quaternions, the angles
        /// here are simply added to localEulerAngles, and only z is wrapped into 0..360.
        /// </summary>
        public void Rotate(Vector3 e) { localEulerAngles = new Vector3(localEulerAngles.x + e.x, localEulerAngles.y + e.y, Wrap(localEulerAngles.z + e.z)); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
    }

    public enum Space { World, Self }

    public class RectTransform : Transform
    {
        // The host sets the size the layout would give.
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// Unlike Unity, where rect depends on the pivot and anchors, the rectangle is always
        /// centred as if the pivot were (0.5, 0.5) and is sized by sizeDelta alone; sizeDelta (100,
        /// 50) gives x -50, y -25, width 100, height 50.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }
}
