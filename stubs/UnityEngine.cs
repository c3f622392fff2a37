// Stand-in for the Unity engine: what the game's scripts call, and the player loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine;

public class Object
{
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal bool _destroyed;
    public string name { get; set; }

    // A destroyed object equals null, as in Unity.
    static bool Dead(Object o) => (object)o == null || o._destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Dead(o);

    public static void Destroy(Object obj)
    {
        // Marks the object dead at once, whereas Unity destroys it after the current Update loop.
        obj._destroyed = true;
        if (obj is GameObject gameObject && GameObject._all.Remove(gameObject))
            gameObject._components.ForEach(Destroy);
    }

    // Serialized and public fields are copied, a reference into the original pointing into the copy.
    public static GameObject Instantiate(GameObject original)
    {
        var copies = new Dictionary<Object, Object>();
        void Copy(GameObject from)
        {
            var to = new GameObject(from == original ? from.name + "(Clone)" : from.name);
            to.SetActive(from.activeSelf);
            copies[from] = to;
            foreach (var component in from._components)
                copies[component] = component is Transform ? to.transform : to.AddComponent(component.GetType());
            foreach (var child in GameObject._all.Where(g => g.transform._parent == from.transform).ToList())
                Copy(child);
        }
        Copy(original);
        // Only Object references, strings and value-type fields are copied. Other fields, such as
        // lists, keep what the new component's constructor gave them, whereas Unity deep-copies
        // serialized fields.
        foreach (var (from, to) in copies.Where(pair => pair.Key is Component))
            foreach (var field in from.GetType().GetFields(Members).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
            {
                var value = field.GetValue(from);
                if (value is Object reference)
                    field.SetValue(to, copies.GetValueOrDefault(reference, reference));
                else if (value is string || field.FieldType.IsValueType)
                    field.SetValue(to, value);
            }
        return (GameObject)copies[original];
    }
}

public class GameObject : Object
{
    internal static readonly List<GameObject> _all = new();
    internal readonly List<Component> _components = new();
    // A prefab asset is not in the scene: only its instances run.
    internal bool _asset;

    public GameObject(string name)
    {
        this.name = name;
        _all.Add(this);
        AddComponent<Transform>();
    }

    public Transform transform => (Transform)_components[0];
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && !_asset && (transform._parent?.gameObject.activeInHierarchy ?? true);
    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type componentType)
    {
        // Only the constructor runs here, and no Awake or OnEnable is called, unlike Unity, which
        // calls them when the component is added to an active object.
        var component = (Component)Activator.CreateInstance(componentType);
        component.gameObject = this;
        _components.Add(component);
        return component;
    }

    public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
    public static GameObject Find(string name) => _all.Find(g => g.name == name && g.activeInHierarchy);

    public void SendMessage(string methodName, object value)
    {
        foreach (var component in _components)
            component.GetType().GetMethod(methodName, Members)?.Invoke(component, new[] { value });
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component { }

public class MonoBehaviour : Behaviour
{
    internal bool _started;
}

// Plain world positions: a child does not follow its parent.
public class Transform : Component
{
    [field: SerializeField] public Vector3 position { get; set; }
    [field: SerializeField] public Quaternion rotation { get; set; } = Quaternion.identity;
    [SerializeField] internal Transform _parent;

    public Vector3 eulerAngles => rotation.eulerAngles;
    public void LookAt(Vector3 worldPosition, Vector3 worldUp) =>
        rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

    public void SetParent(Transform parent) => _parent = parent;
}

// A frame: Start once before an object's first Update, then Update, then LateUpdate.
internal static class PlayerLoop
{
    internal static void RunFrame()
    {
        var behaviours = GameObject._all.Where(g => g.activeInHierarchy)
            .SelectMany(g => g._components).OfType<MonoBehaviour>().ToList();
        foreach (var method in new[] { "Start", "Update", "LateUpdate" })
            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy && (method != "Start" || !b._started)))
            {
                behaviour._started = true;
                behaviour.GetType().GetMethod(method, Object.Members)?.Invoke(behaviour, null);
            }
        Input._mouseButton = false;
        Input._keyDown = KeyCode.None;
    }
}

public record struct Vector2(float x, float y);

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    /// <summary>
    /// A zero vector gives NaN parts here, while Unity returns the zero vector.
    /// </summary>
    public Vector3 normalized => this * (1 / MathF.Sqrt(x * x + y * y + z * z));
    public static Vector3 Cross(Vector3 a, Vector3 b) =>
        new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public record struct Quaternion(float x, float y, float z, float w)
{
    public static Quaternion identity => new(0, 0, 0, 1);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var axis = new Vector3(q.x, q.y, q.z);
        var t = Vector3.Cross(axis, v) * 2;
        return v + t * q.w + Vector3.Cross(axis, t);
    }

    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        var f = forward.normalized;
        var r = Vector3.Cross(upwards, f).normalized;
        var u = Vector3.Cross(f, r);
        static float Part(float diagonal, float sign) => MathF.CopySign(MathF.Sqrt(MathF.Max(0, 1 + diagonal)) / 2, sign);
        return new(Part(r.x - u.y - f.z, u.z - f.y), Part(u.y - r.x - f.z, f.x - r.z),
            Part(f.z - r.x - u.y, r.y - u.x), Part(r.x + u.y + f.z, 1));
    }

    // Degrees from 0 up to 360, in Unity's order: z, then x, then y.
    public Vector3 eulerAngles => new(Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
        Degrees(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
        Degrees(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
    static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
}

public class Camera : Behaviour { }

public class Animator : Behaviour
{
    readonly Dictionary<string, bool> _bools = new();
    internal readonly Dictionary<int, (string, float)> _layers = new();

    public void SetBool(string name, bool value) => _bools[name] = value;
    public bool GetBool(string name) => _bools.GetValueOrDefault(name);
    public void Play(string stateName, int layer, float normalizedTime) => _layers[layer] = (stateName, normalizedTime);
}

public class AudioSource : Behaviour
{
    public bool mute { get; set; }
}

public static class Resources
{
    public static T Load<T>(string path) where T : Object
    {
        // A missing file throws here, whereas Unity's Resources.Load returns null.
        var text = File.ReadAllText($"{AppContext.BaseDirectory}Resources/{path}.prefab");
        var prefab = new GameObject(Regex.Match(text, @"m_Name: (.*)").Groups[1].Value.Trim()) { _asset = true };
        foreach (Match script in Regex.Matches(text, @"m_EditorClassIdentifier: \S*::(\S+)"))
            prefab.AddComponent(typeof(Resources).Assembly.GetType(script.Groups[1].Value));
        return prefab as T;
    }
}

public static class Application
{
    public static int targetFrameRate { get; set; } = -1;
    public static bool isBatchMode => Environment.GetCommandLineArgs().Contains("-batchmode");
}

public static class Time
{
    /// <summary>
    /// Fixed from the target frame rate here, so it is −1 while the rate is uncapped; Unity
    /// measures how long the last frame took.
    /// </summary>
    public static float deltaTime => 1f / Application.targetFrameRate;
}

public enum KeyCode { None = 0, Escape = 27 }

public static class Input
{
    internal static bool _mouseButton;
    internal static KeyCode _keyDown;
    public static bool GetMouseButton(int button) => button == 0 && _mouseButton;
    public static bool GetKeyDown(KeyCode key) => key == _keyDown;
}

public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static CursorLockMode lockState { get; set; }
    public static bool visible { get; set; } = true;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public record WaitForSeconds(float seconds);

public class SerializeField : Attribute { }

public class DisallowMultipleComponent : Attribute { }
