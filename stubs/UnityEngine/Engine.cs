// Stand-in for the engine's player loop: the host's entry points (Frame, Run, Reset, Focus), the
// objects of the scene, Start/Update/FixedUpdate calls, coroutines, Invoke timers, Destroy at the
// end of the frame and queued scene loads. A plain host: no rendering, no physics simulation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float fixedStep = 0.02f;
        static List<GameObject> objects = new List<GameObject>();
        static List<Behaviour> starts = new List<Behaviour>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        internal static List<Action> endOfFrame = new List<Action>();
        static double fixedAcc;
        internal static double now;
        internal static int frame;
        // Exceptions the scripts raised; the engine logs them and goes on.
        public static List<Exception> errors = new List<Exception>();
        // Called by Reset, so each part of the stand-in can clear its own state.
        public static event Action resetting;

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> Live() { return objects.ToArray().Where(go => !go.destroyed && go.inScene()); }
        // Host entry point: the scene's top-level objects, inactive ones too.
        public static GameObject[] Roots() { return Live().Where(go => go.transform.parent == null).ToArray(); }
        // Prefabs registered with Resources stay outside the scene.
        static bool inScene(this GameObject go) { return !go.transform.root.gameObject.asset; }
        internal static void PendingStart(Behaviour b) { starts.Add(b); }

        // Runs one frame of dt seconds (before timeScale).
        public static void Frame(float dt = fixedStep)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            now += Time.deltaTime;
            RunStarts();
            fixedAcc += Time.deltaTime;
            while (fixedAcc >= fixedStep - 1e-6)
            {
                fixedAcc -= fixedStep;
                Time.inFixed = true;
                foreach (MonoBehaviour b in Running()) Call(b, "FixedUpdate", null);
                Time.inFixed = false;
            }
            foreach (MonoBehaviour b in Running()) Call(b, "Update", null);
            foreach (Coroutine c in routines.ToArray()) if (c.Due()) c.Step();
            foreach (Invocation i in invokes.ToArray()) i.Tick();
            foreach (Action a in endOfFrame.ToArray()) { endOfFrame.Remove(a); a(); }
            foreach (var d in doomed.ToArray())
                if (d.Value <= now + 1e-6) { doomed.Remove(d); DestroyNow(d.Key); }
            SceneManager.LoadQueued();
            Input.EndFrame();
        }

        // Runs frames of dt seconds until the given seconds of unscaled time have passed.
        public static void Run(float seconds, float dt = fixedStep)
        {
            int n = (int)Math.Round(seconds / dt);
            for (int i = 0; i < n; i++) Frame(dt);
        }

        // The app loses (false) or regains (true) the focus.
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour b in Running()) Call(b, "OnApplicationFocus", focus);
        }

        // Clears every object, timer, setting and record, as a fresh start of the player.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); starts.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); endOfFrame.Clear();
            errors.Clear();
            fixedAcc = 0; now = 0; frame = 0;
            Time.timeScale = 1; Time.deltaTime = 0;
            resetting?.Invoke();
        }

        static void RunStarts()
        {
            while (true)
            {
                Behaviour b = starts.FirstOrDefault(s => !s.destroyed && s.isActiveAndEnabled);
                if (b == null) break;
                starts.Remove(b);
                b.started = true;
                Call(b, "Start", null);
            }
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (GameObject go in Live().ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && !b.destroyed && b.enabled && b.started && go.activeInHierarchy) yield return b;
                }
            }
        }

        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static MethodInfo Method(Type t, string name)
        {
            string key = t.FullName + ":" + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type x = t; x != null && m == null; x = x.BaseType)
                    m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(mi => mi.Name == name && mi.GetParameters().Length <= 1).OrderByDescending(mi => mi.GetParameters().Length).FirstOrDefault();
                methods[key] = m;
            }
            return m;
        }

        // Calls a script's method by name, with or without the argument, logging what it throws.
        internal static object Call(object target, string name, object arg)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null) return null;
            return Invoke(target, m, m.GetParameters().Length == 1 ? new[] { arg } : new object[0]);
        }
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void DestroyLater(Object obj, float t) { doomed.Add(new KeyValuePair<Object, double>(obj, now + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
                foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour) Call(c, "OnDestroy", null);
                Transform p = go.transform.own_parent;
                if (p != null) p.children.Remove(go.transform);
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp is Transform) return;
            if (comp != null)
            {
                if (comp is MonoBehaviour) Call(comp, "OnDestroy", null);
                comp.go.components.Remove(comp);
            }
            obj.destroyed = true;
        }

        // Destroys the scene's objects, as a Single scene load does; kept objects stay.
        internal static void ClearScene()
        {
            foreach (GameObject go in Live().ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        static float frameDelta;
        internal static bool inFixed;
        // Inside FixedUpdate it is the fixed step, as in the engine.
        public static float deltaTime { get { return inFixed ? Engine.fixedStep : frameDelta; } internal set { frameDelta = value; } }
        public static float time { get { return (float)Engine.now; } }
        public static int frameCount { get { return Engine.frame; } }
    }

    public static class Debug
    {
        // The host may print what the scripts log.
        public static bool echo;
        public static void Log(object message)
        {
            if (echo) Console.WriteLine(message == null ? "Null" : message.ToString());
        }
        public static void LogError(object message) { Log(message); }
        public static void LogException(Exception e)
        {
            Engine.errors.Add(e);
            Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
    }
}
