// Stand-in for Unity's object model (not Unity itself): a flat scene of GameObjects and their
// components, with no hierarchy, run frame by frame by Host.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    // As in Unity, a destroyed object compares equal to null.
    public static bool operator ==(Object a, Object b)
    {
        if (b is null)
        {
            return a is null || a.destroyed;
        }
        return a is null ? b.destroyed : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => base.Equals(other);
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => name;

    // An active copy of original with all its components and their field values.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = new(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
        copy.components.Clear();
        foreach (Component component in original.components)
        {
            Component clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        copy.transform = copy.GetComponent<Transform>();
        copy.transform.position = position;
        copy.transform.localRotation = rotation;
        return copy;
    }

    // The object leaves the scene; its pending invokes and coroutines are dropped.
    public static void Destroy(GameObject obj)
    {
        obj.destroyed = true;
        obj.components.ForEach(c => c.destroyed = true);
        Host.objects.Remove(obj);
        Host.pending.RemoveAll(p => p.owner.gameObject == obj);
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public Transform transform;
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Host.objects.Add(this);
    }

    public bool activeSelf { get; private set; } = true;

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public bool CompareTag(string tag) => this.tag == tag;

    // Calls the method of that name, private ones too, on each component that has it.
    public void SendMessage(string methodName, object value)
    {
        foreach (Component component in components.ToArray())
        {
            MethodInfo method = component.GetType().GetMethod(methodName, Host.flags);
            method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.activeSelf && o.name == name);

    public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject;

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public void Invoke(string methodName, float time)
    {
        Host.pending.Add(new Host.Pending { owner = this, method = methodName, due = Host.time + time });
    }

    // Cancels every pending Invoke of this behaviour; its coroutines go on.
    public void CancelInvoke() => Host.pending.RemoveAll(p => p.owner == this && p.method != null);

    // Runs routine up to its first yield now, and on from each WaitForSeconds once it is due.
    public void StartCoroutine(IEnumerator routine) => Host.Resume(new Host.Pending { owner = this, routine = routine });
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new(1, 1, 1);

    public Vector3 forward
    {
        get => localRotation * Vector3.forward;
        set => localRotation = Quaternion.FromToRotation(Vector3.forward, value);
    }

    public Vector3 up => localRotation * Vector3.up;
}
