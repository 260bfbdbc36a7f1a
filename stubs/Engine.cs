// Stand-in for the Unity engine's host side (not Unity's code): the loaded scene's objects, the frame
// loop, scene loading, and the lines that show what a player would see or hear.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> ToDestroy = new List<Object>();
        internal static List<(GameObject target, string method)> Events = new List<(GameObject, string)>();
        static HashSet<(CapsuleCollider, CapsuleCollider)> _touching = new HashSet<(CapsuleCollider, CapsuleCollider)>();
        internal static string PendingScene;

        /// <summary>The name of the scene loaded last.</summary>
        public static string Scene { get; private set; }
        public static bool QuitCalled { get; internal set; }
        /// <summary>Every line printed since the last Reset.</summary>
        public static List<string> Log { get; } = new List<string>();

        internal static void Print(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>The components of type T on the scene's active objects.</summary>
        public static List<T> All<T>() => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

        /// <summary>Sets a field, private ones too, as loading a scene sets a [SerializeField].</summary>
        public static void SetField(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>Takes the object out of the scene: it is never run and stays only as an original to Instantiate.</summary>
        public static void Prefab(GameObject gameObject) => Objects.Remove(gameObject);

        /// <summary>GetMouseButtonDown(button) is true during the next frame.</summary>
        public static void PressMouseButton(int button) => Input.pressed[button] = true;

        /// <summary>Forgets every object and all engine state, for a fresh start.</summary>
        public static void Reset()
        {
            Objects.ForEach(o => o.dead = true);
            Objects.Clear();
            ToDestroy.Clear();
            Events.Clear();
            _touching.Clear();
            Log.Clear();
            PendingScene = Scene = null;
            QuitCalled = false;
            Time.timeScale = 1;
            Input.mousePosition = Vector3.zero;
            Array.Clear(Input.pressed);
        }

        /// <summary>Runs one frame of the given step in seconds.</summary>
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            var events = Events;
            Events = new List<(GameObject, string)>();
            var behaviours = All<MonoBehaviour>();
            behaviours.Where(b => !b.awoken && b).ToList().ForEach(b => b.Wake());
            foreach (var behaviour in behaviours.Where(b => !b.started && Runs(b)))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in behaviours.Where(Runs))
            {
                behaviour.Send("Update");
            }

            foreach (var body in All<Rigidbody>().Where(b => !b.isKinematic))
            {
                body.transform.position += body.velocity * Time.deltaTime;
            }

            var colliders = All<CapsuleCollider>().Where(c => c.enabled).ToList();
            var touching = new HashSet<(CapsuleCollider, CapsuleCollider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (colliders[i].gameObject != colliders[j].gameObject && colliders[i].Overlaps(colliders[j]))
                    {
                        touching.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var pair in touching.Where(p => !_touching.Contains(p)))
            {
                Trigger("OnTriggerEnter", pair);
            }
            // A pair whose collider was disabled, deactivated or destroyed drops out with no exit.
            foreach (var pair in _touching.Where(p => !touching.Contains(p) && colliders.Contains(p.Item1) && colliders.Contains(p.Item2)))
            {
                Trigger("OnTriggerExit", pair);
            }
            _touching = touching;

            foreach (var (target, method) in events.Where(e => e.target && e.target.activeInHierarchy))
            {
                target.SendMessage(method);
            }

            while (ToDestroy.Count > 0)
            {
                var destroyed = ToDestroy.ToList();
                ToDestroy.Clear();
                destroyed.ForEach(Remove);
            }

            if (PendingScene != null)
            {
                Objects.Where(o => o.transform.parent == null && !o.kept).ToList().ForEach(Remove);
                Scene = PendingScene;
                PendingScene = null;
                Print("[scene] " + Scene);
                SceneManagement.SceneManager.Builders[Scene]();
            }
            Array.Clear(Input.pressed);
        }

        static bool Runs(MonoBehaviour behaviour) => behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        static void Trigger(string message, (CapsuleCollider a, CapsuleCollider b) pair)
        {
            pair.a.gameObject.SendMessage(message, pair.b);
            pair.b.gameObject.SendMessage(message, pair.a);
        }

        /// <summary>Destroys an object with its children, calling OnDestroy where Awake ran.</summary>
        static void Remove(Object target)
        {
            if (target is GameObject gameObject && gameObject)
            {
                Objects.Where(o => o.transform.parent == gameObject.transform).ToList().ForEach(Remove);
                gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList().ForEach(b => b.Send("OnDestroy"));
                Objects.Remove(gameObject);
            }
            target.dead = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

        /// <summary>At the end of the frame, destroys what DontDestroyOnLoad did not keep and builds the scene.</summary>
        public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;

        /// <summary>The host's side: the builder that LoadScene runs for that name.</summary>
        public static void Register(string sceneName, Action build) => Builders[sceneName] = build;
    }
}
