// Stand-in for the game engine (UnityEngine): its object model, scene loading and player loop,
// written for this project's scripts and the host in play/. Not the engine itself.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>
        /// A destroyed object equals null at once, as the scripts expect.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aIsNull = a is null || a.destroyed;
            bool bIsNull = b is null || b.destroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => obj != null;

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        internal Object Clone() => (Object)MemberwiseClone();

        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Instantiate(original, parent);

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Active objects of the scene and the kept ones; prefabs are never found.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.live.Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        internal bool prefab;

        public int layer;

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = new RectTransform();
            Attach(transform);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (!prefab)
                Engine.live.Add(component);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Engine.Enable(component);
            return component;
        }

        /// <summary>
        /// Activating wakes what was asleep and calls OnEnable.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            // Deactivating calls no OnDisable here, unlike Unity. Activating runs Enable on every
            // component below, so OnEnable also reaches behaviours whose enabled is false, which
            // Unity skips.
            activeSelf = value;
            if (!wasActive && activeInHierarchy)
                Engine.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Engine.Subtree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.gameObject.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Here enabled is a plain field: setting it calls neither OnEnable nor OnDisable, unlike
        /// Unity's enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Here CreateInstance only constructs the object; Unity's CreateInstance also calls Awake
        /// and OnEnable on it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get; private set; }

        /// <summary>
        /// Rotation and scale don't move points: the position adds up the chain of offsets.
        /// </summary>
        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;

        /// <summary>
        /// Keeps the local values, as the editor's hierarchy does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            // Unity's one-argument SetParent keeps the world position and changes the local values
            // instead.
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    /// <summary>
    /// No anchors: anchoredPosition is the pivot's offset from the parent's pivot.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = value;
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;
        internal float resumeAt;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// The host's handle on the player loop: start a game, run a frame, keep prefabs out of the
    /// scene, list what is on screen.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        static readonly HashSet<Component> awoken = new HashSet<Component>();
        static readonly HashSet<Component> started = new HashSet<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingScene;
        static bool building;

        internal static int frameCount;

        /// <summary>
        /// Clears any earlier game, runs the BeforeSceneLoad methods, then loads the first scene.
        /// </summary>
        public static void Start(string firstScene)
        {
            foreach (GameObject go in objects.ToList())
                Destroy(go);
            coroutines.Clear();
            frameCount = 0;
            Cursor.visible = true;

            foreach (MethodInfo method in typeof(Engine).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                if (method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == RuntimeInitializeLoadType.BeforeSceneLoad)
                    method.Invoke(null, null);
            }

            SceneManager.LoadScene(firstScene);
            LoadPendingScene();
        }

        /// <summary>
        /// One frame of 1/60 s with the input the host has set.
        /// </summary>
        public static void Frame()
        {
            // Coroutines started during this frame have already run to their first yield.
            List<Coroutine> running = coroutines.ToList();
            StartPending();
            if (EventSystems.EventSystem.current)
                EventSystems.EventSystem.current.Process();

            foreach (MonoBehaviour behaviour in live.OfType<MonoBehaviour>().ToList())
            {
                if (Runs(behaviour) && started.Contains(behaviour))
                    Call(behaviour, "Update");
            }

            foreach (Coroutine coroutine in running)
                Step(coroutine);
            coroutines.RemoveAll(c => c.done);

            Input.EndFrame();
            frameCount++;
            LoadPendingScene();
        }

        /// <summary>
        /// Keeps a built object and its children out of the scene, to be copied by Instantiate.
        /// </summary>
        public static void Prefab(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                go.prefab = true;
                objects.Remove(go);
                live.RemoveAll(go.components.Contains);
            }
        }

        /// <summary>
        /// Every active object, roots in creation order, each followed by its children.
        /// </summary>
        public static List<GameObject> Hierarchy()
        {
            return objects.Where(go => go.transform.parent == null).ToList().SelectMany(Subtree).Where(go => go.activeInHierarchy).ToList();
        }

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                foreach (GameObject go in Subtree(child.gameObject))
                    yield return go;
            }
        }

        /// <summary>
        /// Start before the first Update: at the start of each frame, and right after a scene
        /// loads, so that what the host shows of a new scene is its started state.
        /// </summary>
        static void StartPending()
        {
            foreach (MonoBehaviour behaviour in live.OfType<MonoBehaviour>().ToList())
            {
                if (Runs(behaviour) && awoken.Contains(behaviour) && started.Add(behaviour))
                    Call(behaviour, "Start");
            }
        }

        static bool Runs(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        static void Call(Component component, string method)
        {
            component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null)?.Invoke(component, null);
        }

        static void LoadPendingScene()
        {
            if (pendingScene == null)
                return;
            string sceneName = pendingScene;
            pendingScene = null;

            foreach (GameObject go in objects.ToList())
            {
                if (go.transform.parent == null && !go.kept)
                    Destroy(go);
            }

            System.Console.WriteLine("scene " + sceneName);
            int firstNew = live.Count;
            building = true;
            SceneManager.builders[sceneName]();
            building = false;
            foreach (Component component in live.Skip(firstNew).ToList())
                Enable(component);
            StartPending();
        }

        internal static void Wake(GameObject root)
        {
            foreach (Component component in Subtree(root).SelectMany(go => go.components).ToList())
                Enable(component);
        }

        /// <summary>
        /// Awake once, then OnEnable, for a component of an active scene object; nothing while a
        /// scene is being built.
        /// </summary>
        internal static void Enable(Component component)
        {
            if (building || component.destroyed || component.gameObject.prefab || !component.gameObject.activeInHierarchy)
                return;
            if (awoken.Add(component))
                Call(component, "Awake");
            if (!component.destroyed && component.gameObject.activeInHierarchy)
                Call(component, "OnEnable");
        }

        /// <summary>
        /// Copies the tree and its components, points every reference into the original tree at
        /// the copy, and wakes the copy.
        /// </summary>
        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, parent, copies);
            copy.name = original.name + "(Clone)";

            foreach (Component component in copies.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (System.Type type = component.GetType(); type != null; type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Only fields that hold an Object directly are redirected to the copy
                        // here; references inside lists or arrays still lead into the original
                        // tree, whereas Unity remaps those as well.
                        if (field.GetValue(component) is Object target && copies.TryGetValue(target, out Object replacement))
                            field.SetValue(component, replacement);
                    }
                }
            }

            Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name) { layer = original.layer, activeSelf = original.activeSelf };
            var from = (RectTransform)original.transform;
            var to = (RectTransform)copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.localEulerAngles = from.localEulerAngles;
            to.sizeDelta = from.sizeDelta;
            to.pivot = from.pivot;
            to.SetParent(parent);
            copies[original] = copy;
            copies[from] = to;

            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field, private and unserialized ones included, and
                // the copy shares its lists and arrays with the original. Unity's Instantiate
                // copies only serialized fields and gives the copy its own lists.
                var clone = (Component)component.Clone();
                copy.Attach(clone);
                copies[component] = clone;
            }
            foreach (Transform child in from.children)
                Copy(child.gameObject, to, copies);
            return copy;
        }

        /// <summary>
        /// Destruction takes effect at once here and calls neither OnDisable nor OnDestroy; Unity
        /// delays destruction until after the current Update loop and sends those messages.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj is GameObject root)
            {
                foreach (GameObject go in Subtree(root).ToList())
                {
                    go.destroyed = true;
                    objects.Remove(go);
                    foreach (Component component in go.components)
                        Forget(component);
                }
                root.transform.SetParent(null);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                Forget(component);
            }
        }

        static void Forget(Component component)
        {
            component.destroyed = true;
            live.Remove(component);
            awoken.Remove(component);
            started.Remove(component);
        }

        /// <summary>
        /// Runs to the first yield at once.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        static void Advance(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutine.done = true;
                return;
            }
            coroutine.waitingFor = coroutine.routine.Current;
            if (coroutine.waitingFor is WaitForSeconds wait)
                coroutine.resumeAt = Time.time + wait.seconds;
            else if (coroutine.waitingFor is WaitForSecondsRealtime realtimeWait)
                coroutine.resumeAt = Time.unscaledTime + realtimeWait.seconds;
        }

        static void Step(Coroutine coroutine)
        {
            if (coroutine.done)
                return;
            if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
            {
                coroutine.done = true;
                return;
            }

            bool ready = coroutine.waitingFor switch
            {
                Coroutine inner => inner.done,
                WaitForSeconds _ => Time.time >= coroutine.resumeAt,
                WaitForSecondsRealtime _ => Time.unscaledTime >= coroutine.resumeAt,
                _ => true
            };
            if (ready)
                Advance(coroutine);
        }
    }
}
