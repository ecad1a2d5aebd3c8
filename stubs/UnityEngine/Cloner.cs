// Stand-in for the engine's Instantiate: a deep copy of a GameObject tree whose fields that point
// inside the copied tree point at the copies, named with the "(Clone)" suffix.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                // Neither a GameObject nor a component: a memberwise copy, so arrays, lists and
                // other referenced objects stay shared with the original, whereas the engine's
                // Instantiate gives the copy its own serialized data.
                Object copy = original.ShallowCopy();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.own);
            GameObject root = CopyTree(go, map);
            root.name = go.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in map) if (kv.Value is Component) Remap((Component)kv.Value, map);
            foreach (KeyValuePair<Object, Object> kv in map) if (kv.Value is Component) ((Component)kv.Value).Cloned((Component)kv.Key);
            if (parent != null) root.transform.SetParent(parent, false);
            // Awake runs for the new active objects; Start waits for the next frame.
            foreach (Behaviour b in root.GetComponentsInChildren<Behaviour>()) b.WakeUp();
            return original is GameObject ? (Object)root : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = dst;
            foreach (Component c in src.components)
            {
                // A memberwise copy keeps every field, including private and non-serialized ones,
                // whereas the engine copies only serialized fields and leaves the rest at their
                // initial values.
                Component copy = (Component)c.ShallowCopy();
                copy.go = dst;
                Behaviour b = copy as Behaviour;
                if (b != null) { b.awoken = false; b.started = false; }
                dst.components.Add(copy);
                map[c] = copy;
            }
            Transform t = dst.transform;
            t.own_parent = null;
            t.children = new List<Transform>();
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.own_parent = t;
                t.children.Add(cc.transform);
            }
            return dst;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
        static List<FieldInfo> Fields(Type t)
        {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(t, out list)) return list;
            list = new List<FieldInfo>();
            for (Type x = t; x != null && x != typeof(Component); x = x.BaseType)
                foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (x != typeof(Transform) && x != typeof(Behaviour)) list.Add(f);
            fieldCache[t] = list;
            return list;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                object v = f.GetValue(c);
                if (v == null || f.IsInitOnly) continue;
                Object o = v as Object;
                if (o != null) { Object m; if (map.TryGetValue(o, out m)) f.SetValue(c, m); continue; }
                Array arr = v as Array;
                if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                {
                    Array copy = (Array)arr.Clone();
                    for (int i = 0; i < copy.Length; i++) { Object e = copy.GetValue(i) as Object; Object m; if (e != null && map.TryGetValue(e, out m)) copy.SetValue(m, i); }
                    f.SetValue(c, copy);
                    continue;
                }
                IList list = v as IList;
                if (list != null && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
                {
                    IList copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list) { Object m; copy.Add(e is Object && map.TryGetValue((Object)e, out m) ? m : e); }
                    f.SetValue(c, copy);
                }
            }
        }

        class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static ReferenceComparer own = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
