// Stand-in for the engine's player services: scene loading, Resources, PlayerPrefs, Input, Screen,
// Application, Camera and the phone's Java bridge. Values a device would report are set by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The host's build order: index 0 is the boot scene.
        public static List<string> buildScenes = new List<string>();
        // Raised after a load; the host builds that scene's objects here.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        // Every scene asked for, in order.
        public static List<string> requested = new List<string>();
        static List<KeyValuePair<Scene, AsyncOperation>> queue = new List<KeyValuePair<Scene, AsyncOperation>>();
        static SceneManager()
        {
            Engine.resetting += () => { sceneLoaded = null; requested.Clear(); queue.Clear(); };
        }

        static Scene Named(string name) { return new Scene { name = name, buildIndex = buildScenes.IndexOf(name) }; }

        public static void LoadScene(int index) { LoadScene(buildScenes[index]); }
        public static void LoadScene(string name) { LoadSceneAsync(name, LoadSceneMode.Single); }
        public static void LoadScene(string name, LoadSceneMode mode) { LoadSceneAsync(name, mode); }
        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            Debug.Log("load scene: " + name);
            // Unlike Unity, which refuses a scene that is not in the build list, any name is
            // queued here and later raises sceneLoaded, with buildIndex -1 when the name is not in
            // buildScenes.
            requested.Add(name);
            AsyncOperation op = new AsyncOperation { mode = mode };
            queue.Add(new KeyValuePair<Scene, AsyncOperation>(Named(name), op));
            return op;
        }

        // Loads what was asked for during the frame, at its end.
        internal static void LoadQueued()
        {
            foreach (var kv in queue.ToArray())
            {
                queue.Remove(kv);
                if (kv.Value.mode == LoadSceneMode.Single) Engine.ClearScene();
                sceneLoaded?.Invoke(kv.Key, kv.Value.mode);
                kv.Value.isDone = true;
            }
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal LoadSceneMode mode;
        public bool isDone;
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static Resources() { Engine.resetting += () => assets.Clear(); }

        // Host entry point: keeps obj under path, outside the scene, as a prefab or asset file.
        public static void Register(string path, Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null) go.asset = true;
            assets[path] = obj;
        }
        public static Object Load(string path)
        {
            Object o;
            return assets.TryGetValue(path, out o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object
        {
            Object o = Load(path);
            if (o is T) return (T)o;
            GameObject go = o as GameObject;
            return go != null && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> store = new Dictionary<string, object>();
        /// <summary>
        /// Unlike Unity's PlayerPrefs, which persist on the device between runs, these values live
        /// only in memory and are wiped whenever the engine resets.
        /// </summary>
        static PlayerPrefs() { Engine.resetting += () => store.Clear(); }
        public static void SetInt(string key, int v) { store[key] = v; }
        public static void SetFloat(string key, float v) { store[key] = v; }
        public static void SetString(string key, string v) { store[key] = v; }
        public static int GetInt(string key, int d = 0) { object v; return store.TryGetValue(key, out v) && v is int ? (int)v : d; }
        public static float GetFloat(string key, float d = 0) { object v; return store.TryGetValue(key, out v) && v is float ? (float)v : d; }
        public static string GetString(string key, string d = "") { object v; return store.TryGetValue(key, out v) && v is string ? (string)v : d; }
        public static bool HasKey(string key) { return store.ContainsKey(key); }
        public static void DeleteKey(string key) { store.Remove(key); }
        public static void DeleteAll() { store.Clear(); }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }
    public enum KeyCode { None, Space, Escape, T, Return }

    public static class Input
    {
        // Host entry points: the touches of this frame, the tilt, keys pressed this frame.
        public static Touch[] touchList = new Touch[0];
        public static Vector3 tilt;
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Input() { Engine.resetting += () => { touchList = new Touch[0]; tilt = Vector3.zero; keysDown.Clear(); }; }
        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int i) { return touchList[i]; }
        public static Vector3 acceleration { get { return tilt; } }
        public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
        internal static void EndFrame() { keysDown.Clear(); }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        public static int width = 1136, height = 640;
        // What the game asked for, and what the device reports; the host turns the device.
        static ScreenOrientation asked = ScreenOrientation.LandscapeLeft;
        public static ScreenOrientation device = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight, autorotateToPortrait, autorotateToPortraitUpsideDown;
        static Screen()
        {
            Engine.resetting += () => { width = 1136; height = 640; asked = device = ScreenOrientation.LandscapeLeft; };
        }
        public static ScreenOrientation orientation
        {
            get { return asked == ScreenOrientation.AutoRotation ? device : asked; }
            set { asked = value; if (value != ScreenOrientation.AutoRotation) device = value; }
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }
    public enum SystemLanguage { Chinese, English, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.ChineseSimplified;
        public static string streamingAssetsPath = "StreamingAssets";
        // What the scripts opened or captured, in order.
        public static List<string> openedURLs = new List<string>();
        public static List<string> screenshots = new List<string>();
        static Application()
        {
            Engine.resetting += () => { platform = RuntimePlatform.Android; systemLanguage = SystemLanguage.ChineseSimplified; openedURLs.Clear(); screenshots.Clear(); };
        }
        /// <summary>
        /// Unlike Unity, no browser is opened and no image is written: the URL or the file name is
        /// only appended to its list.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); }
        public static void CaptureScreenshot(string file) { screenshots.Add(file); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Unlike Unity, the camera is always treated as orthographic and unrotated, and the
            // view is a box 2*orthographicSize high centred on the camera; with size 5, the
            // default 1136x640 screen and the camera at the origin, the pixel (1136, 320) maps to
            // x = 0.5 * 2 * 5 * 1.775 = 8.875, y = 0.
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward); }
    }

    // Stand-in for the phone's Java bridge: a call answers what the host set under its name.
    public class AndroidJavaObject : IDisposable
    {
        // Host entry point: answers by method or field name.
        public static Dictionary<string, object> answers = new Dictionary<string, object>();
        static AndroidJavaObject() { Engine.resetting += () => answers.Clear(); }
        public AndroidJavaObject(string className, params object[] args) { }
        /// <summary>
        /// Unlike Unity, no Java class is reached: the class name and the arguments are ignored, a
        /// name with no answer gives default(T), and an answer stored as another type throws
        /// InvalidCastException on the cast.
        /// </summary>
        static T Answer<T>(string name) { object v; return answers.TryGetValue(name, out v) ? (T)v : default(T); }
        public T Call<T>(string method, params object[] args) { return Answer<T>(method); }
        public T GetStatic<T>(string field) { return Answer<T>(field); }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
