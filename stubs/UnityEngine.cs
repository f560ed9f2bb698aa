// Stand-in for Unity (UnityEngine), not Unity: what the scripts call and the start sets, and the frame loop.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public static List<GameObject> objects = new();
    internal static List<(GameObject obj, float time)> doomed = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();

    public static void Clear()
    {
        objects.Clear();
        doomed.Clear();
        touching.Clear();
        Input.axes.Clear();
        Time.time = 0;
    }

    static void Call(GameObject obj, string method, params object[] args)
    {
        foreach (var b in obj.components.OfType<MonoBehaviour>())
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
    }

    static void Remove(Transform t)
    {
        objects.Remove(t.gameObject);
        objects.Where(g => g.transform.parent == t).ToList().ForEach(g => Remove(g.transform));
    }

    // One frame: Start for new objects, FixedUpdate, bodies move, triggers, Update, then what is due to be destroyed.
    public static void Frame()
    {
        Time.time += Time.deltaTime;
        // Only an object's own flag decides whether it runs; in Unity a child of an inactive
        // parent is inactive too, here it is not.
        var live = objects.Where(g => g.activeSelf).ToList();
        foreach (var g in live.Where(g => !g.started))
        {
            g.started = true;
            Call(g, "Start");
        }
        // FixedUpdate runs exactly once per frame with a fixed 0.02 s step; in Unity it may run
        // zero or several times per frame.
        live.ForEach(g => Call(g, "FixedUpdate"));
        // Bodies move only by their velocity; in Unity a dynamic Rigidbody2D also falls under
        // gravity by default.
        foreach (var rb in live.Select(g => g.GetComponent<Rigidbody2D>()).Where(rb => rb != null))
            rb.transform.position = new Vector2(rb.transform.position.x + rb.velocity.x * Time.deltaTime, rb.transform.position.y + rb.velocity.y * Time.deltaTime);
        var colliders = live.Select(g => g.GetComponent<Collider2D>()).Where(c => c != null).ToList();
        foreach (var a in colliders)
            foreach (var b in colliders.Where(b => b != a))
            {
                Vector2 d = (Vector2)a.transform.position - b.transform.position;
                // Any two colliders closer than one unit meet, and the enter call goes to each
                // side; Unity also needs one of them marked as a trigger.
                if (d.x * d.x + d.y * d.y >= 1)
                    touching.Remove((a, b));
                else if (touching.Add((a, b)))
                    Call(a.gameObject, "OnTriggerEnter2D", b);
            }
        live.ForEach(g => Call(g, "Update"));
        foreach (var d in doomed.Where(d => d.time <= Time.time).ToList())
        {
            doomed.Remove(d);
            Remove(d.obj.transform);
        }
    }
}

public class GameObject
{
    public string name, tag;
    public bool activeSelf = true;
    internal bool started;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        Engine.objects.Add(this);
        AddComponent<Transform>();
    }

    public Transform transform => GetComponent<Transform>();
    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string tag) => this.tag == tag;
    /// <summary>
    /// Finds inactive objects too, such as the prefab; Unity's GameObject.Find returns only active
    /// ones.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.Find(g => g.name == name);

    // A prefab is an asset outside the scene: the start keeps it inactive, and its clones are live.
    internal GameObject Clone(Transform parent)
    {
        var g = (GameObject)MemberwiseClone();
        g.activeSelf = true;
        g.components = components.Select(c => c.Clone(g)).ToList();
        g.transform.parent = parent;
        Engine.objects.Where(c => c.transform.parent == transform).ToList().ForEach(c => c.Clone(g.transform));
        Engine.objects.Add(g);
        return g;
    }
}

public class Component
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component Clone(GameObject owner)
    {
        var c = (Component)MemberwiseClone();
        c.gameObject = owner;
        return c;
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;
    public Transform parent;
    public Transform Find(string name) => Engine.objects.Find(g => g.transform.parent == this && g.name == name)?.transform;
}

public class MonoBehaviour : Component
{
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var g = original.Clone(null);
        g.transform.position = position;
        g.transform.rotation = rotation;
        return g;
    }
    public static void Destroy(GameObject obj, float t = 0) => Engine.doomed.Add((obj, Time.time + t));
    public static T FindObjectOfType<T>() => Engine.objects.Where(g => g.activeSelf).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
}

public record struct Vector2(float x, float y)
{
    public static Vector2 zero => default;
    /// <summary>
    /// A zero vector gives NaN here, where Unity's normalized gives the zero vector.
    /// </summary>
    public Vector2 normalized => this * (1 / MathF.Sqrt(x * x + y * y));
    public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float f) => new(a.x * f, a.y * f);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public override string ToString() => $"({x:F2}, {y:F2})";
}

public record struct Vector3(float x, float y, float z);

public record struct Color(float r, float g, float b, float a);

// A rotation about the z axis only, the one a 2D game makes, in degrees.
public record struct Quaternion(float angle)
{
    public static Quaternion identity => default;
    public static Quaternion Euler(float x, float y, float z) => new(z);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float cos = MathF.Cos(q.angle / Mathf.Rad2Deg), sin = MathF.Sin(q.angle / Mathf.Rad2Deg);
        return new(cos * v.x - sin * v.y, sin * v.x + cos * v.y, v.z);
    }
}

public static class Mathf
{
    public const float Rad2Deg = 180 / MathF.PI;
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
}

public static class Random
{
    static System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time
{
    public static float deltaTime = 0.02f, time;
}

public static class Input
{
    public static Dictionary<string, float> axes = new();
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
}

public static class Screen
{
    public static int width = 1600, height = 900;
}

// Orthographic, 5 units from the centre to the top of the view.
public class Camera : Component
{
    /// <summary>
    /// This takes the first active object with a camera; Unity picks the enabled camera tagged
    /// MainCamera.
    /// </summary>
    public static Camera main => MonoBehaviour.FindObjectOfType<Camera>();
    public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new(p.x / Screen.width, p.y / Screen.height, p.z));
    public Vector3 ViewportToWorldPoint(Vector3 p) =>
        new(transform.position.x + (2 * p.x - 1) * 5f * Screen.width / Screen.height, transform.position.y + (2 * p.y - 1) * 5f, transform.position.z + p.z);
}

public class Rigidbody2D : Component { public Vector2 velocity; }

// A circle one unit across.
public class Collider2D : Component { }

public class Renderer : Component
{
    Material ownMaterial;
    public Material material => ownMaterial ??= new Material();
}

public class Material
{
    public Dictionary<string, Color> colors = new();
    public void SetColor(string name, Color value) => colors[name] = value;
}

public class Animator : Component
{
    public string trigger;
    public void SetTrigger(string name) => trigger = name;
}

public class AudioClip { public float length; }

public class AudioSource : Component
{
    public AudioClip clip;
    public bool isPlaying;
    /// <summary>
    /// isPlaying never turns false here; in Unity it does once the clip ends.
    /// </summary>
    public void Play() => isPlaying = true;
}

public static class AudioListener { public static float volume = 1; }

public static class Debug { public static void LogError(object message) => Console.Error.WriteLine(message); }

public static class Application { public static string streamingAssetsPath => AppContext.BaseDirectory + "Assets/StreamingAssets"; }

public class Texture2D
{
    public int width, height;
    public Texture2D(int width, int height) => (this.width, this.height) = (width, height);

    // PNG only: its size from the IHDR header.
    public bool LoadImage(byte[] data)
    {
        if (data.Length < 24 || !data.AsSpan(1, 3).SequenceEqual("PNG"u8))
            return false;
        (width, height) = (BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20)));
        return true;
    }
}

/// <summary>
/// Empty here; Unity's recomputes canvas layouts.
/// </summary>
public static class Canvas { public static void ForceUpdateCanvases() { } }
