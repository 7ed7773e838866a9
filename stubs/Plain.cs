// Stand-in for Unity's audio, animation, rendering and utility classes (not Unity itself): plain
// state that a host can read back; nothing is heard or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Plays, animator states and preferences are kept as plain fields. Play only counts calls in
/// timesPlayed, where Unity would play a sound.
/// </summary>
public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float pitch = 1f;
    public float volume = 1f;
    public int timesPlayed;

    public void Play() => timesPlayed++;
}

public class Animator : Behaviour
{
    readonly Dictionary<string, bool> bools = new();
    public string playedState;

    public void SetBool(string name, bool value) => bools[name] = value;

    public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

    public void Play(string stateName) => playedState = stateName;
}

public class MeshRenderer : Behaviour
{
}

public class TrailRenderer : Component
{
    public float time = 5f;
}

public enum CursorLockMode
{
    None
}

public static class Cursor
{
    public static CursorLockMode lockState;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values live in this in-memory dictionary only, unlike Unity's PlayerPrefs, which persist
    /// between runs.
    /// </summary>
    internal static readonly Dictionary<string, string> values = new();

    public static void SetString(string key, string value) => values[key] = value;

    public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out string value) ? value : defaultValue;
}

public struct Color
{
    public float r;
    public float a;

    public static Color red => new Color { r = 1, a = 1 };
}

public static class Gizmos
{
    public static Color color;

    public static void DrawWireSphere(Vector3 center, float radius)
    {
    }
}

public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max)
    {
    }
}

public class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header)
    {
    }
}

public class SerializeField : Attribute
{
}
