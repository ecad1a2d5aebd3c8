using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The engine stand-in is one static player, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part in tests: a fresh player, objects made from slash paths, a frame loop, and a
/// player's input (held buttons, taps, touches).
/// </summary>
public static class Host
{
    /// <summary>A fresh player: empty scene, empty PlayerPrefs, a landscape screen and the main camera.</summary>
    public static Camera Fresh(int width = 1136, int height = 640)
    {
        Engine.Reset();
        UnityEngine.Random.source = new System.Random(1);
        Screen.width = width;
        Screen.height = height;
        return Camera();
    }

    static Camera Camera()
    {
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        return cam.AddComponent<Camera>();
    }

    /// <summary>Sound with blank clips and three sources, the last one for music, as in the scenes.</summary>
    public static Sound Sound()
    {
        GameObject go = new GameObject("Sound");
        Sound s = go.AddComponent<Sound>();
        s.sounds = Enumerable.Range(0, 100).Select(i => new AudioClip { name = "clip" + i }).ToArray();
        s.auSources = new[] { go.AddComponent<AudioSource>(), go.AddComponent<AudioSource>(), go.AddComponent<AudioSource>() };
        return s;
    }

    /// <summary>
    /// The object at a slash path such as "cav/playingSet/sound", made where missing, under root
    /// (or at the scene's top when root is null); the given components are added to the last one.
    /// </summary>
    public static GameObject Make(string path, params Type[] components) { return Make((Transform)null, path, components); }
    public static GameObject Make(GameObject root, string path, params Type[] components) { return Make(root.transform, path, components); }
    public static GameObject Make(Transform root, string path, params Type[] components)
    {
        Transform t = root;
        foreach (string part in path.Split('/'))
        {
            Transform next = t != null ? t.Find(part) : TopLevel(part);
            if (next == null)
            {
                next = new GameObject(part).transform;
                if (t != null) next.SetParent(t, false);
            }
            t = next;
        }
        foreach (Type c in components) t.gameObject.AddComponent(c);
        return t.gameObject;
    }
    static Transform TopLevel(string name)
    {
        // Top-level objects of the scene, inactive ones too.
        return Engine.Roots().Select(g => g.transform).FirstOrDefault(t => t.name == name);
    }

    /// <summary>A prefab made outside the scene and registered for Resources.Load under path.</summary>
    public static GameObject Prefab(string path, string name = null)
    {
        GameObject go = new GameObject(name ?? path.Split('/').Last());
        Resources.Register(path, go);
        return go;
    }

    /// <summary>Text for a TextMesh bubble with the renderer the engine gives it.</summary>
    public static TextMesh Said(GameObject parent, string path, string text)
    {
        GameObject go = Make(parent, path, typeof(TextMesh), typeof(MeshRenderer));
        TextMesh t = go.GetComponent<TextMesh>();
        t.text = text;
        return t;
    }

    public static void Run(float seconds) { Engine.Run(seconds); }
    public static void Frame() { Engine.Frame(); }

    /// <summary>No script raised an exception.</summary>
    public static void NoErrors()
    {
        Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors.Select(e => e.ToString())));
    }

    // Held buttons: what the event system calls on the object's EventTrigger.
    public static void Down(GameObject go) { foreach (EventTrigger t in go.GetComponents<EventTrigger>()) t.OnPointerDown(new PointerEventData()); }
    public static void Up(GameObject go) { foreach (EventTrigger t in go.GetComponents<EventTrigger>()) t.OnPointerUp(new PointerEventData()); }
    public static void Enter(GameObject go) { foreach (EventTrigger t in go.GetComponents<EventTrigger>()) t.OnPointerEnter(new PointerEventData()); }
    public static void Exit(GameObject go) { foreach (EventTrigger t in go.GetComponents<EventTrigger>()) t.OnPointerExit(new PointerEventData()); }

    /// <summary>A finger on the screen at a world point for the given frames, then lifted.</summary>
    public static void Touch(Vector3 world, int frames = 1)
    {
        Vector3 p = UnityEngine.Camera.main.WorldToScreenPoint(world);
        TouchScreen(new Vector2(p.x, p.y), frames);
    }
    public static void TouchScreen(Vector2 screen, int frames = 1)
    {
        Input.touchList = new[] { new UnityEngine.Touch { position = screen, phase = TouchPhase.Began } };
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            Input.touchList = new[] { new UnityEngine.Touch { position = screen, phase = TouchPhase.Stationary } };
        }
        Input.touchList = new UnityEngine.Touch[0];
    }

    /// <summary>A box on the "touch" layer that the taps' raycast hits.</summary>
    public static GameObject Touchable(GameObject go)
    {
        go.layer = LayerMask.NameToLayer("touch");
        if (go.GetComponent<BoxCollider>() == null) go.AddComponent<BoxCollider>().size = new Vector3(1, 1, 100);
        return go;
    }
}
