// Stand-in for Unity's engine, which no registry serves: the scene, the frame loop, time, input,
// random numbers and the serializer's attribute. The host drives it through Engine and Input.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<GameObject> roots = new List<GameObject>();
    private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

    /// <summary>Empties the scene and sets the clock and input back, as loading a scene does.</summary>
    public static void NewScene()
    {
        roots.Clear();
        started.Clear();
        Time.time = 0;
        Input.mousePosition = default;
        Input.down = Input.up = null;
    }

    /// <summary>Takes an object out of the scene to serve as a prefab: only its copies take part.</summary>
    public static GameObject Prefab(GameObject gameObject)
    {
        roots.Remove(gameObject);
        return gameObject;
    }

    /// <summary>Every object in the scene, children included.</summary>
    public static IEnumerable<GameObject> Scene() => roots.SelectMany(root => root.Tree());

    /// <summary>One frame: Start for each behaviour new to the scene, then Update for all.</summary>
    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        List<MonoBehaviour> behaviours = Scene().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        foreach (MonoBehaviour behaviour in behaviours)
        {
            if (started.Add(behaviour)) behaviour.Call("Start");
        }
        foreach (MonoBehaviour behaviour in behaviours)
        {
            behaviour.Call("Update");
        }
        Input.down = Input.up = null;
    }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public enum KeyCode { Mouse0 }

/// <summary>Set by the host before each frame; down and up last for that frame only.</summary>
public static class Input
{
    public static Vector3 mousePosition;
    public static KeyCode? down;
    public static KeyCode? up;

    public static bool GetKeyDown(KeyCode key) => down == key;
    public static bool GetKeyUp(KeyCode key) => up == key;
}

public static class Random
{
    private static readonly System.Random source = new System.Random();

    public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
}

[System.AttributeUsage(System.AttributeTargets.Field)]
public class SerializeField : System.Attribute { }
