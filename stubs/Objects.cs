// Stand-in of the engine, not the engine itself: the objects, components and services that the
// game's scripts call, with the few host-side members that the start in host/ and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            Engine.Copy(original, position, rotation);

        /// <summary>
        /// This stub's Destroy takes only a GameObject; Unity's also accepts components and other
        /// objects.
        /// </summary>
        public static void Destroy(GameObject obj, float t = 0) => Engine.Destroy(obj, t);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;

        // Host side: a new object of the loaded scene.
        public GameObject(string name)
        {
            this.name = name;
            self = AddComponent(new Transform());
            Engine.objects.Add(this);
        }

        internal readonly Transform self;

        // As in the engine, a destroyed object's transform can't be read.
        public Transform transform => destroyed ? throw new MissingReferenceException(name + " has been destroyed") : self;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// This only sets the flag; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        // Host side.
        public T AddComponent<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new() => AddComponent(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// Includes components on inactive children, whereas Unity's parameterless overload skips
        /// inactive ones.
        /// </summary>
        public T[] GetComponentsInChildren<T>() =>
            GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        // Host side.
        public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.activeInHierarchy);

        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        internal bool started;
        internal List<Routine> routines = new List<Routine>();

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Clone()
        {
            var copy = (Component)MemberwiseClone();
            copy.started = false;
            copy.routines = new List<Routine>();
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        // Host side: keeps the local values.
        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 up => rotation * new Vector3(0, 1, 0);
        internal Transform root => parent == null ? this : parent.root;

        /// <summary>
        /// Matches only a direct child's exact name; Unity's Find also follows "/" paths to deeper
        /// descendants.
        /// </summary>
        public Transform Find(string n) => children.Find(c => c.gameObject.name == n);
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        /// <summary>
        /// Ignores mass, as if it were 1; Unity divides by the body's mass in both modes.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
    }

    // Every collider of the stand-in is a circle.
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
        public bool flipY;
        public string sortingLayerName = "Default";
    }

    public class TrailRenderer : Behaviour
    {
    }

    public class Animator : Component
    {
        // Host side: the values that were set.
        public Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => values[name] = value;
        public void SetInteger(string name, int value) => values[name] = value;

        internal override Component Clone()
        {
            var copy = (Animator)base.Clone();
            copy.values = new Dictionary<string, object>(values);
            return copy;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Live<Camera>().FirstOrDefault();

        // The screen point is an offset from the camera's centre in world units.
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + position;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        None,
        A,
        D,
        W,
        S,
        Q,
        R,
        Space,
        Escape,
        LeftArrow,
        RightArrow,
        UpArrow,
        DownArrow,
        Mouse0,
        Mouse1
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(),
            up = new HashSet<KeyCode>(), nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();

        // Host side: settable.
        public static Vector3 mousePosition { get; set; }

        // Host side: a press or release is seen as down or up in the next frame only.
        public static void Press(KeyCode key)
        {
            if (held.Add(key))
                nextDown.Add(key);
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key))
                nextUp.Add(key);
        }

        internal static void Next()
        {
            down.Clear();
            down.UnionWith(nextDown);
            nextDown.Clear();
            up.Clear();
            up.UnionWith(nextUp);
            nextUp.Clear();
        }

        internal static void Reset()
        {
            foreach (var keys in new[] { held, down, up, nextDown, nextUp })
                keys.Clear();
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(Enum.Parse<KeyCode>(name, true));
        public static bool GetKeyUp(string name) => up.Contains(Enum.Parse<KeyCode>(name, true));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        /// <summary>
        /// Any button name but "Jump" gives false here, where Unity throws for a name not set up in
        /// the input settings.
        /// </summary>
        public static bool GetButtonDown(string name) => name == "Jump" && GetKeyDown(KeyCode.Space);

        /// <summary>
        /// Any axis name other than "Horizontal" reads as vertical; Unity throws for an axis that
        /// isn't defined.
        /// </summary>
        public static float GetAxisRaw(string axis) => axis == "Horizontal"
            ? Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow)
            : Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);

        private static float Axis(KeyCode key, KeyCode arrow) => GetKey(key) || GetKey(arrow) ? 1 : 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Engine.Ended = true;
    }

    public static class LayerMask
    {
        // Host side: the layer names, as the project's settings hold them.
        public static readonly string[] names = new string[32];

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        private float current;
        public float minValue;
        public float maxValue = 1;

        public float value
        {
            get => current;
            set => current = Math.Clamp(value, minValue, maxValue);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        private bool playing;
        public double time;

        public void Play() => playing = true;
        public void Pause() => playing = false;

        private void Update()
        {
            if (playing)
                time += Time.deltaTime;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pending = sceneName;
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = Engine.scenes[sceneBuildIndex].name;
        public static Scene GetActiveScene() => new Scene { name = Engine.scenes[Engine.active].name, buildIndex = Engine.active };
    }
}

namespace Unity.VisualScripting
{
    internal class Empty
    {
    }
}

namespace UnityEngine.UIElements
{
    internal class Empty
    {
    }
}
