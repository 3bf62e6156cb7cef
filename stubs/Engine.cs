// Stand-in of the engine, not the engine itself: the host side that holds the scenes and runs the
// frame loop as the engine would (messages, coroutines, a physics step of circles, destroys and
// scene loads), for the start in host/ and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal class Routine
    {
        public IEnumerator steps;
        public int frame;
        public double at;
    }

    public static class Engine
    {
        public const float Step = 0.02f;
        internal static readonly List<(string name, Action setup)> scenes = new List<(string, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<GameObject, double> destroys = new Dictionary<GameObject, double>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static string pending;
        internal static int active;
        private static int frame;
        private static double now;

        public static bool Ended { get; internal set; }
        public static Action<string> OnLoad;
        public static IReadOnlyList<GameObject> Objects => objects;

        public static void AddScene(string name, Action setup) => scenes.Add((name, setup));

        // Keeps the object and its children out of the scene, to be copied by Instantiate.
        public static GameObject Prefab(GameObject go)
        {
            foreach (var o in Tree(go))
                objects.Remove(o);
            return go;
        }

        public static void Load(string name)
        {
            now = 0;
            Time.time = 0;
            Time.timeScale = 1;
            Ended = false;
            Input.Reset();
            Switch(name);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0; i--)
                Frame();
        }

        public static void Frame()
        {
            Input.Next();
            frame++;
            // Each frame lasts exactly Step seconds of scaled time and runs FixedUpdate once, or
            // not at all at timeScale 0. Unity's frames vary in length and may run FixedUpdate
            // zero or several times each.
            Time.deltaTime = Step * Time.timeScale;
            now += Time.deltaTime;
            Time.time = (float)now;
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                foreach (var body in Live<Rigidbody2D>())
                    body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                Contacts();
            }
            Each("Update");
            foreach (var c in objects.ToArray().SelectMany(o => o.components))
                Resume(c);
            foreach (var (go, at) in destroys.ToArray())
                if (now >= at)
                {
                    destroys.Remove(go);
                    foreach (var o in Tree(go))
                    {
                        objects.Remove(o);
                        o.destroyed = true;
                        o.components.ForEach(c => c.destroyed = true);
                    }
                }
            if (pending != null)
                Switch(pending);
        }

        internal static List<T> Live<T>() where T : Component => objects.SelectMany(o => o.components.OfType<T>()).Where(Alive).ToList();

        private static bool Alive(Component c) => c.gameObject.activeInHierarchy && (c is not Behaviour b || b.enabled);

        // A second call keeps the earlier time.
        internal static void Destroy(GameObject go, float t)
        {
            if (go != null)
                destroys[go] = Math.Min(destroys.GetValueOrDefault(go, double.MaxValue), now + t);
        }

        internal static void Start(MonoBehaviour behaviour, IEnumerator steps)
        {
            var routine = new Routine { steps = steps };
            if (Advance(routine))
                behaviour.routines.Add(routine);
        }

        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Clone(original, null, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // References inside the copy are pointed at the copied parts.
            foreach (var c in map.Values.OfType<Component>())
                for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(c) is Object o && map.TryGetValue(o, out var inCopy))
                            field.SetValue(c, inCopy);
            Awake(Tree(copy));
            return copy;
        }

        private static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            go.SetActive(original.activeSelf);
            go.transform.SetParent(parent);
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (var c in original.components.Skip(1))
                map[c] = go.AddComponent(c.Clone());
            foreach (var child in original.transform.children)
                Clone(child.gameObject, go.transform, map);
            return go;
        }

        private static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.self.children.SelectMany(t => Tree(t.gameObject))).ToList();

        private static void Switch(string name)
        {
            pending = null;
            objects.Clear();
            destroys.Clear();
            contacts.Clear();
            active = scenes.FindIndex(s => s.name == name);
            // An unknown name gives index -1 and the list indexer throws
            // ArgumentOutOfRangeException, whereas Unity's SceneManager.LoadScene reports an error
            // without throwing.
            scenes[active].setup();
            OnLoad?.Invoke(name);
            Awake(objects.ToList());
        }

        private static void Awake(IEnumerable<GameObject> gos)
        {
            foreach (var go in gos.Where(o => o.activeInHierarchy))
                foreach (var c in go.components)
                    Send(c, "Awake");
        }

        // Start comes before an enabled script's first FixedUpdate or Update on an active object.
        private static void Each(string message)
        {
            foreach (var go in objects.ToArray())
                foreach (var c in go.components.ToArray())
                    if (Alive(c))
                    {
                        if (!c.started)
                        {
                            c.started = true;
                            Send(c, "Start");
                        }
                        Send(c, message);
                    }
        }

        // A coroutine ends with its object's deactivation; a wait does not run out while time stands still.
        private static void Resume(Component c)
        {
            if (!c.gameObject.activeInHierarchy)
                c.routines.Clear();
            foreach (var routine in c.routines.ToArray())
                if (routine.frame <= frame && now >= routine.at - 1e-4 && !Advance(routine))
                    c.routines.Remove(routine);
        }

        private static bool Advance(Routine routine)
        {
            try
            {
                if (!routine.steps.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"coroutine: {e.GetType().Name}: {e.Message}");
                return false;
            }
            routine.frame = frame + 1;
            routine.at = routine.steps.Current is WaitForSeconds wait ? now + wait.seconds : 0;
            return true;
        }

        // Messages are found by name, private too; an exception is written out and the frame goes on.
        private static void Send(Component c, string message, object argument = null)
        {
            if (!methods.TryGetValue((c.GetType(), message), out var method))
                methods[(c.GetType(), message)] = method =
                    c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine($"{c.GetType().Name}.{message}: {e.InnerException.GetType().Name}: {e.InnerException.Message}");
            }
        }

        // Pairs of enabled colliders of different roots whose circles overlap.
        private static void Contacts()
        {
            var colliders = Live<Collider2D>();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector2 gap = a.transform.position - b.transform.position;
                    // Every collider is treated as a circle of its radius, and neither side needs
                    // a Rigidbody2D for contact messages. Unity sends them only when at least one
                    // collider of the pair has a body.
                    if (a.transform.root != b.transform.root && gap.magnitude < a.radius + b.radius)
                        touching.Add((a, b));
                }
            foreach (var (a, b) in touching)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                if (!contacts.Contains((a, b)))
                {
                    if (trigger)
                        Both(a, b, "OnTriggerEnter2D");
                    else
                    {
                        Tell(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        Tell(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                        Halt(a);
                        Halt(b);
                    }
                }
                else if (trigger)
                    Both(a, b, "OnTriggerStay2D");
            }
            foreach (var (a, b) in contacts)
                if (!touching.Contains((a, b)) && (a.isTrigger || b.isTrigger))
                    Both(a, b, "OnTriggerExit2D");
            contacts = touching;
        }

        private static void Both(Collider2D a, Collider2D b, string message)
        {
            Tell(a, message, b);
            Tell(b, message, a);
        }

        // Contact messages reach disabled scripts too.
        private static void Tell(Collider2D to, string message, object argument)
        {
            foreach (var c in to.gameObject.components.ToArray())
                Send(c, message, argument);
        }

        // As the solver would, a new contact of two solid colliders stops each non-kinematic root body.
        private static void Halt(Collider2D c)
        {
            var body = c.transform.root.GetComponent<Rigidbody2D>();
            // Only the velocity is cleared. Unlike Unity's solver, this does not push the
            // overlapping circles apart and applies no bounce or friction.
            if (body && !body.isKinematic)
                body.velocity = Vector2.zero;
        }
    }
}
