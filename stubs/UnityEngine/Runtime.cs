// Stand-in for the game engine's runtime services (UnityEngine): time, input, cursor, log,
// player prefs, audio, canvases and 2D physics, as the game calls them. Not the engine itself.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Frames are 1/60 s and the time scale is 1, so scaled and unscaled time agree.
    /// </summary>
    public static class Time
    {
        public static float deltaTime => 1f / 60;
        public static float time => Engine.frameCount / 60f;
        public static float unscaledTime => time;
    }

    public enum KeyCode
    {
        Space = 32
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// Holds what the host sets for the frame; a press or release is the change from the frame
    /// before.
    /// </summary>
    public static class Input
    {
        static readonly bool[] buttons = new bool[3];
        static readonly bool[] buttonsBefore = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();

        public static readonly List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }

        public static bool touchSupported => true;

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];

        public static void SetMouseButton(int button, bool held) => buttons[button] = held;

        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
                keys.Add(key);
            else
                keys.Remove(key);
        }

        public static bool GetMouseButton(int button) => buttons[button];

        public static bool GetMouseButtonDown(int button) => buttons[button] && !buttonsBefore[button];

        public static bool GetMouseButtonUp(int button) => !buttons[button] && buttonsBefore[button];

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !keysBefore.Contains(key);

        internal static void EndFrame()
        {
            buttons.CopyTo(buttonsBefore, 0);
            keysBefore.Clear();
            keysBefore.UnionWith(keys);
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);

        public static void LogError(object message) => System.Console.Error.WriteLine(message);
    }

    /// <summary>
    /// Kept in memory, read from one file at first use and written to it by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        static string file = "playerprefs.json";
        static Dictionary<string, string> values;

        /// <summary>
        /// The host's choice of file; setting it reads the prefs again at their next use.
        /// </summary>
        public static string path
        {
            get => file;
            set
            {
                file = value;
                values = null;
            }
        }

        static Dictionary<string, string> Values => values ??= File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value.ToString();

        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(Values));
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// The speakers' stand-in: playing prints "sound" and the clip's name.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip oneShot) => System.Console.WriteLine("sound " + (oneShot ? oneShot.name : gameObject.name));

        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    /// <summary>
    /// For Screen Space Overlay canvases, whose world points are screen points.
    /// </summary>
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            return rect.rect.Contains(screenPoint - (Vector2)rect.position);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = screenPoint;
            return true;
        }
    }

    /// <summary>
    /// The engine's built-in layer names, then the project's.
    /// </summary>
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Tape" };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => System.Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, layerName) => mask | 1 << NameToLayer(layerName));
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        public Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);
    }

    public static class Physics2D
    {
        /// <summary>
        /// The first enabled box on an active object whose layer is in the mask and whose world
        /// bounds hold the point.
        /// </summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            return Object.FindObjectsOfType<BoxCollider2D>().FirstOrDefault(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.bounds.Contains(point));
        }
    }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : System.Attribute
    {
        public SpaceAttribute(float height = 8)
        {
        }
    }

    public class TooltipAttribute : System.Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class SerializeField : System.Attribute
    {
    }

    public class CreateAssetMenuAttribute : System.Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public enum RuntimeInitializeLoadType
    {
        BeforeSceneLoad
    }

    public class RuntimeInitializeOnLoadMethodAttribute : System.Attribute
    {
        public readonly RuntimeInitializeLoadType loadType;

        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) => this.loadType = loadType;
    }
}
