// Stand-in for Unity (UnityEngine): asset types — TextAsset, and art that is only kept as blank,
// named placeholders (Sprite, Texture2D, Material, Shader, Font, AudioClip, animator controllers,
// asset bundles, SpriteAtlas); immediate-mode GUI/Gizmos no-ops; RenderSettings; Analytics.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string content = "";
        byte[] data = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { content = text ?? ""; data = Encoding.UTF8.GetBytes(content); }
        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            data = bytes;
            content = new UTF8Encoding(false).GetString(bytes);
            if (content.Length > 0 && content[0] == '\uFEFF') content = content.Substring(1);
        }
        public string text => content;
        public byte[] bytes => data;
        public override string ToString() => content;
    }

    public class Texture : Object
    {
        internal int w, h;
        internal Texture() { }
        public int width => w;
        public int height => h;
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }

    public sealed class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { w = width; h = height; }
        /// <summary>
        /// Only width and height are kept here, and the format and mip-chain arguments are ignored,
        /// unlike Unity, which allocates the texture in the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        /// <summary>
        /// The pixelsPerUnit argument is ignored in this stub, which has no pixelsPerUnit property,
        /// while Unity keeps that value on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
    }

    public sealed class Shader : Object
    {
        internal Shader() { }
        /// <summary>
        /// Any name gives a new blank shader with that name in this stub, unlike Unity, where
        /// Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        internal Material() { }
        internal Material(string name) { this.name = name; shader = Shader.Find("Standard"); }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; color = source.color;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
        }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        public float length => 0f;
    }

    public class RuntimeAnimatorController : Object
    {
        internal RuntimeAnimatorController() { }
    }

    public class AssetBundle : Object
    {
        internal AssetBundle() { }
        /// <summary>
        /// Only the manifest name gives an asset in this stub, and every other name gives null,
        /// while Unity returns what the bundle holds.
        /// </summary>
        public Object LoadAsset(string name) => name == "AssetBundleManifest" ? new AssetBundleManifest { name = name } : null;
        public T[] LoadAllAssets<T>() where T : Object => new T[0];
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleManifest : Object
    {
        internal AssetBundleManifest() { }
        public string[] GetAllDependencies(string assetBundleName) => new string[0];
        public Hash128 GetAssetBundleHash(string assetBundleName) => default;
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool wordWrap { get; set; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle();
    }

    public class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static void Box(Rect position, string text) { }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public sealed class RenderSettings : Object
    {
        public static Material skybox { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static float ambientIntensity { get; set; } = 1f;
    }

    public sealed class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        public SpriteAtlas() { }
        /// <summary>
        /// Any name gives a sprite in this stub: a blank one made on the first request, then that
        /// same instance again. Unity returns a clone on each call and null for a name the atlas
        /// lacks.
        /// </summary>
        public Sprite GetSprite(string name)
        {
            if (!sprites.TryGetValue(name, out var s)) sprites[name] = s = new Sprite { name = name };
            return s;
        }
        // The stand-in atlas holds the sprites asked from it by GetSprite so far.
        public int spriteCount => sprites.Count;
        public int GetSprites(Sprite[] sprites)
        {
            int n = 0;
            foreach (var s in this.sprites.Values) { if (n >= sprites.Length) break; sprites[n++] = s; }
            return n;
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2 }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => AnalyticsResult.Ok;
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) => AnalyticsResult.Ok;
    }
}
