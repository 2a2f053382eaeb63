// Stand-in for the Unity engine: objects and components, input, time and the selected locale,
// plus Frame.Step, the host's part (not a Unity call) that runs one frame as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Il2CppInterop.Runtime.Injection;
using Il2CppInterop.Runtime.InteropTypes;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
    }

    public enum HideFlags
    {
        None,
        HideAndDontSave,
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new(0f, 1f, 0f);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator *(Vector3 v, float d) => new(v.x * d, v.y * d, v.z * d);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);

        public override string ToString() => FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})");
    }

    public class Object : Il2CppObjectBase
    {
        /// <summary>Every component alive; there are no scene loads here, so none is destroyed.</summary>
        private static readonly List<Object> Live = new();

        public Object(IntPtr pointer) : base(pointer)
        {
        }

        public string name { get; set; } = "";
        public HideFlags hideFlags { get; set; }

        /// <summary>Nothing to do: this engine never unloads a scene.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T[] FindObjectsOfType<T>() where T : Object => Live.OfType<T>().ToArray();

        internal static void Add(Object component) => Live.Add(component);
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new();

        public GameObject(string name) : base(IntPtr.Zero)
        {
            this.name = name;
        }

        /// <summary>Creates the component through its (IntPtr) constructor. A plugin's own
        /// MonoBehaviour must have been registered with Il2Cpp first.</summary>
        public T AddComponent<T>() where T : Component
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(typeof(T)) && typeof(T).Assembly != typeof(GameObject).Assembly
                && !ClassInjector.Registered.Contains(typeof(T)))
            {
                throw new InvalidOperationException($"{typeof(T)} is not registered in Il2Cpp: it cannot be added.");
            }
            var component = (T)Activator.CreateInstance(typeof(T), IntPtr.Zero)!;
            component.gameObject = this;
            _components.Add(component);
            Add(component);
            return component;
        }

        public T? GetComponentInChildren<T>() where T : Component => _components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public Component(IntPtr pointer) : base(pointer)
        {
        }

        public GameObject gameObject { get; internal set; } = null!;
    }

    public class Transform : Component
    {
        public Transform(IntPtr pointer) : base(pointer)
        {
        }

        public Vector3 forward { get; set; }
    }

    public class Rigidbody : Component
    {
        public Rigidbody(IntPtr pointer) : base(pointer)
        {
        }

        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
    }

    public class MonoBehaviour : Component
    {
        public MonoBehaviour(IntPtr pointer) : base(pointer)
        {
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class Input
    {
        private static HashSet<KeyCode> _held = new();
        private static HashSet<KeyCode> _before = new();

        public static bool GetKey(KeyCode key) => _held.Contains(key);

        /// <summary>True only in the frame the key goes down.</summary>
        public static bool GetKeyDown(KeyCode key) => _held.Contains(key) && !_before.Contains(key);

        internal static void NextFrame(IEnumerable<KeyCode> held)
        {
            _before = _held;
            _held = new HashSet<KeyCode>(held);
        }
    }

    /// <summary>The host's part: one frame of the engine's loop.</summary>
    public static class Frame
    {
        /// <summary>Holds <paramref name="held"/> in this frame, moves the clock on by
        /// <paramref name="seconds"/>, then calls Update on each live MonoBehaviour.</summary>
        public static void Step(float seconds, params KeyCode[] held)
        {
            Input.NextFrame(held);
            Time.time += seconds;
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                behaviour.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                    ?.Invoke(behaviour, null);
            }
        }
    }
}

namespace UnityEngine.Localization
{
    public class Locale
    {
        public Locale(string code)
        {
            Identifier = new LocaleIdentifier { Code = code };
        }

        public LocaleIdentifier Identifier { get; }
    }

    public struct LocaleIdentifier
    {
        public string Code { get; set; }
    }
}

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        public static Locale? SelectedLocale { get; set; }
    }
}
