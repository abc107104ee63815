// Stand-in for the Unity engine (UnityEngine): time, input, the application, the screen, scenes, logging,
// and the engine's components as plain holders of what is set on them (no rendering, no sound, no physics
// beyond a rigidbody's velocity).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Pressed = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);

        internal static void Press(KeyCode key, bool hold)
        {
            if (Held.Add(key)) Down.Add(key);
            if (!hold) Pressed.Add(key);
        }

        internal static void Release(KeyCode key) => Held.Remove(key);

        internal static void EndFrame()
        {
            Down.Clear();
            Held.ExceptWith(Pressed);
            Pressed.Clear();
        }

        internal static void Clear()
        {
            Held.Clear();
            EndFrame();
        }
    }

    public static class Application
    {
        private static string _persistentDataPath;
        internal static bool quit;

        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Project Dust_Data");

        // Where Unity keeps a Linux player's files; the host may point it elsewhere.
        public static string persistentDataPath
        {
            get => _persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "PelveRix", "Project Dust");
            set => _persistentDataPath = value;
        }

        public static void Quit()
        {
            quit = true;
            Debug.Log("Application quit");
        }

        // A browser stand-in: it says which address it would open.
        public static void OpenURL(string url) => Console.WriteLine("Browser: opening " + url);
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    // A display stand-in with a few resolutions; as in Unity, a new resolution takes effect when the frame ends.
    public static class Screen
    {
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
        };

        public static Resolution currentResolution { get; private set; }
        public static bool fullScreen { get; set; }
        public static int width => currentResolution.width;
        public static int height => currentResolution.height;

        private static Resolution? _pending;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            _pending = new Resolution { width = width, height = height };
            fullScreen = fullscreen;
        }

        internal static void EndFrame()
        {
            currentResolution = _pending ?? currentResolution;
            _pending = null;
        }

        internal static void Reset()
        {
            SetResolution(1920, 1080, true);
            EndFrame();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> Values = new Dictionary<string, int>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Values[key] = value;
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    public static class Cursor
    {
        // Stand-in: the texture last set, as the window would show it.
        public static Texture2D texture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }

    public class Animator : Behaviour
    {
        internal readonly Dictionary<string, (object target, FieldInfo field, float length)> Clips = new Dictionary<string, (object, FieldInfo, float)>();
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private float _stateTime;

        // Stand-in: the state Play was last asked for.
        public string state { get; private set; }

        public void Play(string stateName)
        {
            state = stateName;
            _stateTime = 0;
        }

        public void SetBool(string name, bool value) => _parameters[name] = value;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out var value) && (bool)value;
        public float GetFloat(string name) => _parameters.TryGetValue(name, out var value) ? (float)value : 0;

        internal void Step(float deltaTime)
        {
            if (state == null || !Clips.TryGetValue(state, out var clip)) return;
            _stateTime += deltaTime;
            clip.field.SetValue(clip.target, Mathf.Clamp01(_stateTime / clip.length));
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader) => this.shader = shader;

        public Shader shader { get; }
        public Vector2 mainTextureOffset
        {
            get => _offsets.GetValueOrDefault("_MainTex");
            set => SetTextureOffset("_MainTex", value);
        }

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.GetValueOrDefault(name);
        public void SetTexture(string name, Texture value) => _textures[name] = value;
        public Texture GetTexture(string name) => _textures.GetValueOrDefault(name);
        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Texture3D : Texture
    {
        private Color[] _pixels;

        public Texture3D(int width, int height, int depth, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; }
        public void SetPixels(Color[] colors) => _pixels = (Color[])colors.Clone();
        public Color[] GetPixels() => (Color[])_pixels.Clone();
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height);
        public static void ReleaseTemporary(RenderTexture temp) => Object.DestroyImmediate(temp);
    }

    // A renderer stand-in: nothing is drawn.
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture.name };
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
        public Material material => sharedMaterial;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public class TerrainData : Object
    {
        private float[,] _heights = new float[0, 0];

        public int heightmapResolution { get; set; }
        public Vector3 size { get; set; }

        public void SetHeights(int xBase, int yBase, float[,] heights) => _heights = (float[,])heights.Clone();
        public float[,] GetHeights(int xBase, int yBase, int width, int height) => (float[,])_heights.Clone();
    }

    public class Collider : Component
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }

        public void AddForce(Vector3 force) => velocity += force / mass * Time.deltaTime;

        internal void Step(float deltaTime)
        {
            velocity *= Mathf.Clamp01(1 - drag * deltaTime);
            transform.position += velocity * deltaTime;
        }
    }

    public enum KeyCode
    {
        None, Return, Escape, Space, Tab, UpArrow, DownArrow, KeypadEnter,
        A, D, E, F, Q, S, W,
    }

    public enum HideFlags { None, DontSave, HideAndDontSave }
    public enum TextureFormat { RGB565 }
    public enum FilterMode { Point }
    public enum TextureWrapMode { Clamp }
    public enum CursorMode { Auto }
    public enum SystemLanguage { English, Russian }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is built at the end of the frame, as Unity does.
        public static void LoadScene(int sceneBuildIndex) => Host.LoadLater(sceneBuildIndex);
    }
}
