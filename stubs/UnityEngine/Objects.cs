// Stand-in for Unity's engine, which no registry serves: objects, components and the speaker, which
// prints each sound it plays.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original) => Copy(original, null);

    /// <summary>The copy hangs under the parent and keeps its position relative to it.</summary>
    public static GameObject Instantiate(GameObject original, Transform parent) => Copy(original, parent);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = Copy(original, null);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    /// <summary>Takes the object and its children out of the scene.</summary>
    public static void Destroy(GameObject obj)
    {
        if (obj.transform.parent == null) Engine.roots.Remove(obj);
        else obj.transform.parent.children.Remove(obj.transform);
    }

    private static GameObject Copy(GameObject original, Transform parent)
    {
        GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        if (parent != null)
        {
            Engine.roots.Remove(copy);
            copy.transform.parent = parent;
            parent.children.Add(copy.transform);
        }
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.rotation = original.transform.rotation;
        foreach (Component component in original.components)
        {
            copy.components.Add(component.CopyFor(copy));
        }
        foreach (Transform child in original.transform.children)
        {
            Copy(child.gameObject, copy.transform);
        }
        return copy;
    }
}

/// <summary>A new GameObject stands in the scene, at its root.</summary>
public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform { get; }
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.roots.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        (component as MonoBehaviour)?.Call("Awake");
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).ToArray();

    public static GameObject FindGameObjectWithTag(string tag) => Engine.Scene().FirstOrDefault(g => g.tag == tag);

    internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(child => child.gameObject.Tree()).Prepend(this);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    internal Component CopyFor(GameObject owner)
    {
        Component copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
}

public class Transform : Component
{
    internal Transform parent;
    internal readonly List<Transform> children = new List<Transform>();
    internal Vector3 localPosition;
    public Quaternion rotation;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }
}

/// <summary>Awake, Start and Update may be private, so the engine finds them by name.</summary>
public class MonoBehaviour : Component
{
    internal void Call(string method) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
}

/// <summary>Looks straight down: screen point (x, y) lies over world point (x, 0, y).</summary>
public class Camera : Component
{
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

    public Ray ScreenPointToRay(Vector3 screen) =>
        new Ray(ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0)), new Vector3(0, -1, 0));

    /// <summary>The screen point's z is the depth below the camera.</summary>
    public Vector3 ScreenToWorldPoint(Vector3 screen) => new Vector3(screen.x, transform.position.y - screen.z, screen.y);
}

/// <summary>A sphere of the radius that the host sets, around its object's position.</summary>
public class Collider : Component
{
    public bool enabled = true;
    public float radius;
}

public class MeshRenderer : Component
{
    public Material material;
}

public class Material
{
    public Color color;
}

public class AudioClip : Object
{
    public float length;
}

public class AudioSource : Component
{
    public AudioClip clip;
    private float playingUntil;

    public bool isPlaying => Time.time < playingUntil;

    public void Play() => PlayOneShot(clip);

    public void PlayOneShot(AudioClip clip)
    {
        System.Console.WriteLine(System.FormattableString.Invariant($"{Time.time,8:0.00} s  sound: {clip.name}"));
        playingUntil = System.Math.Max(playingUntil, Time.time + clip.length);
    }
}
