// Stand-in for the Unity host (Host is not part of Unity's API): runs the scene frame by frame
// and holds the input that Input reports.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Host
{
    internal const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<Pending> pending = new();
    // The keys held down, each with the frame in which it went down.
    internal static readonly Dictionary<KeyCode, int> keys = new();
    internal static readonly Dictionary<string, float> axes = new();
    internal static double time;
    internal static int frame;

    internal class Pending
    {
        internal MonoBehaviour owner;
        internal string method;
        internal IEnumerator routine;
        internal double due;
    }

    // One frame: Start on each behaviour not yet started, Update, the invokes and coroutines
    // that are due, then each Rigidbody moves by its velocity.
    public static void Frame(float dt)
    {
        frame++;
        time += dt;
        Time.deltaTime = dt;
        List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        foreach (MonoBehaviour behaviour in behaviours)
        {
            if (Running(behaviour) && !behaviour.started)
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
        }
        foreach (MonoBehaviour behaviour in behaviours)
        {
            if (Running(behaviour) && behaviour.started)
            {
                Call(behaviour, "Update");
            }
        }
        foreach (Pending due in pending.Where(p => p.due <= time).OrderBy(p => p.due).ToList())
        {
            // An earlier call may have cancelled it or destroyed its owner.
            if (pending.Remove(due))
            {
                if (due.method != null)
                {
                    Call(due.owner, due.method);
                }
                else
                {
                    Resume(due);
                }
            }
        }
        foreach (GameObject obj in objects.Where(o => o.activeSelf).ToList())
        {
            Rigidbody rb = obj.GetComponent<Rigidbody>();
            if (rb != null)
            {
                if (rb.useGravity)
                {
                    rb.velocity += new Vector3(0, -9.81f, 0) * dt;
                }
                obj.transform.position += rb.velocity * dt;
            }
        }
    }

    public static void SetKey(KeyCode key, bool down)
    {
        if (!down)
        {
            keys.Remove(key);
        }
        else if (!keys.ContainsKey(key))
        {
            keys[key] = frame + 1;
        }
    }

    public static void SetAxis(string axisName, float value) => axes[axisName] = value;

    // Empties the scene, pending invokes and coroutines, input and saved PlayerPrefs.
    public static void Clear()
    {
        objects.Clear();
        pending.Clear();
        keys.Clear();
        axes.Clear();
        PlayerPrefs.values.Clear();
    }

    internal static void Resume(Pending routine)
    {
        if (routine.routine.MoveNext())
        {
            routine.due = time + (routine.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            pending.Add(routine);
        }
    }

    static bool Running(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeSelf;

    static void Call(MonoBehaviour behaviour, string methodName) => behaviour.GetType().GetMethod(methodName, flags)?.Invoke(behaviour, null);
}

public static class Time
{
    public static float deltaTime { get; internal set; }
}

public enum KeyCode
{
    R,
    Mouse0,
    Mouse1
}

public static class Input
{
    public static bool GetKey(KeyCode key) => Host.keys.ContainsKey(key);

    public static bool GetKeyDown(KeyCode key) => Host.keys.TryGetValue(key, out int down) && down == Host.frame;

    public static float GetAxisRaw(string axisName) => Host.axes.TryGetValue(axisName, out float value) ? value : 0f;
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}
