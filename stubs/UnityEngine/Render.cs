// Stand-in for the engine's renderers, textures, text meshes, audio and animator: they keep the
// values the scripts set and draw or play nothing. Art is blank.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    public class Renderer : Component
    {
        Material own_material;
        public bool enabled = true;
        public int sortingOrder;
        // Each renderer has a material of its own, as the engine's material accessor gives.
        public Material material
        {
            get { if (own_material == null) own_material = new Material(); return own_material; }
            set { own_material = value; }
        }
        internal override void Cloned(Component original)
        {
            if (own_material != null) own_material = new Material(own_material);
        }
    }
    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX;
        // The sprite's tint; the renderer's material colour is kept apart, as in the engine.
        public Color color = Color.white;
    }

    public class Texture : Object
    {
        public int width, height;
    }
    public enum TextureFormat { RGB24, RGBA32, ARGB32 }

    public class Texture2D : Texture
    {
        // Host entry point: the colour of the screen at a pixel, read by ReadPixels.
        public static Func<float, float, Color> screen = (x, y) => Color.white;
        static Texture2D() { Engine.resetting += () => screen = (x, y) => Color.white; }
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// The format and mipmap arguments are ignored here, and every texture keeps plain Color
        /// values with no mip levels, unlike Unity, which uses them for the texture's storage and
        /// mip chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, screen(source.x + x, source.y + y));
        }
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        /// <summary>
        /// An empty body: in Unity, Apply uploads the SetPixel changes to the GPU, while here
        /// GetPixel already sees them without it.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture == null ? "" : texture.name };
        }
    }

    public class Font : Object { }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        // A trigger moves to the state of its name.
        public string state = "";
        public void SetTrigger(string name) { state = name; }
        public void Play(string name) { state = name; }
        /// <summary>
        /// The layer argument is ignored in this stub, unlike Unity, which reports the state of the
        /// given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
}
