// Stand-in for the game engine's UI, event system, scene loading, serialization and event
// modules (UnityEngine.*), written for this project's scripts and its host. Not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        UI.Button pressed;

        void OnEnable()
        {
            current = this;
        }

        static Vector2 Pointer => Input.touchCount > 0 ? Input.GetTouch(0).position : (Vector2)Input.mousePosition;

        /// <summary>
        /// The last active raycast target under the pointer in hierarchy order, the one drawn on
        /// top.
        /// </summary>
        static UI.Image Hit()
        {
            return Engine.Hierarchy().Select(go => go.GetComponent<UI.Image>())
                .LastOrDefault(image => image && image.enabled && image.raycastTarget && RectTransformUtility.RectangleContainsScreenPoint((RectTransform)image.transform, Pointer));
        }

        public bool IsPointerOverGameObject() => Hit() != null;

        /// <summary>
        /// A press and release on the same button clicks it at the release, mouse or first touch.
        /// </summary>
        internal void Process()
        {
            TouchPhase? phase = Input.touchCount > 0 ? Input.GetTouch(0).phase : (TouchPhase?)null;
            bool down = phase == null ? Input.GetMouseButtonDown(0) : phase == TouchPhase.Began;
            bool up = phase == null ? Input.GetMouseButtonUp(0) : phase == TouchPhase.Ended || phase == TouchPhase.Canceled;

            if (down)
                pressed = Hit()?.GetComponentInParent<UI.Button>();
            if (up)
            {
                UI.Button released = Hit()?.GetComponentInParent<UI.Button>();
                if (released != null && released == pressed)
                    released.onClick.Invoke();
                pressed = null;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// A scene is a builder registered under its name by the host.
        /// </summary>
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>
        /// Happens at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> calls = new List<Action>();

        public void AddListener(Action call) => calls.Add(call);

        public void Invoke() => calls.ForEach(call => call());
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> calls = new List<Action<T>>();

        public void AddListener(Action<T> call) => calls.Add(call);

        public void Invoke(T argument) => calls.ForEach(call => call(argument));
    }
}
