// Stand-in for the Unity engine (not Unity's code): the types and members the game's scripts call,
// written from those calls. Engine.cs holds the host's side that runs them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661 // == compares like Unity's objects; Equals stays by reference.
namespace UnityEngine
{
    /// <summary>
    /// Engine object types that the game's scripts call. Destroyed objects compare equal to null,
    /// transforms rotate about z only, and sound, animation and log calls print lines. Awake after
    /// AddComponent, Destroy and the events of SetTrigger all wait for Engine.Step's next frame.
    /// Instantiate copies a GameObject's components and repoints references to the original's own
    /// parts.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class Header : Attribute
    {
        public Header(string header) { }
    }

    /// <summary>Base of every engine object; a destroyed one compares equal to null.</summary>
    public class Object
    {
        internal bool dead;
        internal virtual bool Dead => dead;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b) => a is null || a.Dead ? b is null || b.Dead : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);

        /// <summary>
        /// The rotation is ignored here, unlike Unity, which gives the copy that rotation.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            Clone(original, parent, position);

        /// <summary>Removed at the end of the frame, with its children.</summary>
        public static void Destroy(Object obj) => Engine.ToDestroy.Add(obj);

        /// <summary>
        /// The cast makes a component argument throw here, unlike Unity, which keeps that
        /// component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        /// <summary>Copies the original's GameObject and its components; references to its own parts point at the copy's.</summary>
        static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.SetActive(source.activeSelf);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [source] = copy, [source.transform] = copy.transform };
            // Only this object's components are copied, not its child objects, unlike Unity, which
            // copies the whole hierarchy. MemberwiseClone also leaves arrays shared with the
            // original, where Unity gives the copy its own serialized arrays.
            foreach (var component in source.components)
            {
                var clone = (Component)component.MemberwiseClone();
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var clone in copy.components)
            {
                for (var type = clone.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(clone) is { } value && map.TryGetValue(value, out var mapped))
                        {
                            field.SetValue(clone, mapped);
                        }
                    }
                }
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localAngle = source.transform.localAngle;
            copy.transform.parent = parent;
            if (position is { } p)
            {
                copy.transform.position = p;
            }
            if (copy.activeInHierarchy)
            {
                copy.components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Wake());
            }
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        /// <summary>Joins the loaded scene.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.Objects.Add(this);
        }

        /// <summary>
        /// Any tag is accepted here, unlike Unity, which throws for an undefined tag.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform { get; }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake runs here, unlike Unity, which calls it before AddComponent returns on an
            // active object. Here the next Engine.Step wakes it.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the method of that name on each of its MonoBehaviours that has one.</summary>
        internal void SendMessage(string method, object argument = null) =>
            components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Send(method, argument));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Dead => dead || gameObject.dead;

        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>Its private Awake, Start, Update, OnDestroy and trigger methods are called by name, as Unity does.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Wake()
        {
            awoken = true;
            Send("Awake");
        }

        internal void Send(string method, object argument = null)
        {
            var found = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            found?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, found.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }
    }

    /// <summary>2D placement: a position and a rotation about z, both relative to the parent.</summary>
    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal float localAngle;

        /// <summary>
        /// Setting parent keeps the local position, so the world position moves. Unity's parent
        /// setter keeps the world position.
        /// </summary>
        public Transform parent { get; set; }
        internal float Angle => localAngle + (parent == null ? 0 : parent.Angle);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Rotate(localPosition, parent.Angle);
            set => localPosition = parent == null ? value : Rotate(value - parent.position, -parent.Angle);
        }

        public Vector3 up
        {
            get => Rotate(new Vector3(0, 1, 0), Angle);
            set => localAngle = MathF.Atan2(-value.x, value.y) - (parent == null ? 0 : parent.Angle);
        }

        internal static Vector3 Rotate(Vector3 v, float angle) =>
            new Vector3(v.x * MathF.Cos(angle) - v.y * MathF.Sin(angle), v.x * MathF.Sin(angle) + v.y * MathF.Cos(angle), v.z);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => default;
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        /// <summary>
        /// Engine.Step applies no gravity, and this starts false, unlike Unity, where it starts
        /// true and pulls the body down.
        /// </summary>
        public bool useGravity { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>A segment along the object's up axis, rounded by the radius.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 1;

        internal bool Overlaps(CapsuleCollider other)
        {
            var (a, b) = Ends();
            var (c, d) = other.Ends();
            return Distance(a, b, c, d) <= radius + other.radius;
        }

        (Vector3, Vector3) Ends()
        {
            var middle = transform.position + Transform.Rotate(center, transform.Angle);
            var half = transform.up * MathF.Max(0, height / 2 - radius);
            return (middle - half, middle + half);
        }

        static float Distance(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
        {
            if (Cross(b - a, c - a) * Cross(b - a, d - a) < 0 && Cross(d - c, a - c) * Cross(d - c, b - c) < 0)
            {
                return 0;
            }
            return new[] { ToSegment(a, c, d), ToSegment(b, c, d), ToSegment(c, a, b), ToSegment(d, a, b) }.Min();
        }

        static float Cross(Vector3 u, Vector3 v) => u.x * v.y - u.y * v.x;

        static float ToSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            var length = ab.x * ab.x + ab.y * ab.y;
            var t = length == 0 ? 0 : Math.Clamp(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / length, 0, 1);
            return Vector3.Distance(p, a + ab * t);
        }
    }

    /// <summary>The host's animation data: which event (a method name) the clip of each trigger calls at its end.</summary>
    public class RuntimeAnimatorController : Object
    {
        public Dictionary<string, string> Events { get; } = new Dictionary<string, string>();
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetTrigger(string name)
        {
            Engine.Print($"[anim] {this.name}: {name}");
            if (runtimeAnimatorController != null && runtimeAnimatorController.Events.TryGetValue(name, out var method))
            {
                Engine.Events.Add((gameObject, method));
            }
        }
    }

    public class Material : Object { }

    public class SpriteRenderer : Component
    {
        public bool flipX { get; set; }
        public Material material { get; set; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Engine.Print($"[sound] {name}: {clip?.name}");
        }

        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => Engine.Print($"[sound] {name}: {clip?.name}");
    }

    /// <summary>Orthographic: the screen's pixels map to world units around the camera's position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public int pixelWidth { get; set; } = 1000;
        public int pixelHeight { get; set; } = 1000;
        /// <summary>
        /// Returns the first camera on any active object, unlike Unity, which looks for an enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.All<Camera>().FirstOrDefault();

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            var unitsPerPixel = 2 * orthographicSize / pixelHeight;
            return transform.position + new Vector3((point.x - pixelWidth / 2f) * unitsPerPixel, (point.y - pixelHeight / 2f) * unitsPerPixel, point.z);
        }
    }

    public static class Input
    {
        internal static readonly bool[] pressed = new bool[3];
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButtonDown(int button) => pressed[button];
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Random
    {
        static readonly System.Random _random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => _random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogError(object message) => Engine.Print("[error] " + message);
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.QuitCalled = true;
            Engine.Print("[quit]");
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}
