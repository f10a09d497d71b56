// Stand-in for the Unity engine, written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

public class SerializeField : Attribute
{
}

public class Object
{
    public string name;

    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        GameObject copy = (original as GameObject).Clone(parent);
        copy.name += "(Clone)";
        return copy as T;
    }

    public static void Destroy(Object obj) => Engine.s_Destroyed.Add(obj as GameObject);

    /// <summary>
    /// A component passed here throws in this stub, because the cast gives null. Unity instead
    /// keeps that component's GameObject.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => (target as GameObject).m_Kept = true;
}

public class GameObject : Object
{
    internal bool m_Kept;
    private bool m_Active = true;
    private readonly List<Component> m_Components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { m_GameObject = this };
        Engine.Objects.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf => m_Active;
    public bool activeInHierarchy => m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    internal Component[] Components => m_Components.ToArray();

    /// <summary>
    /// This only sets the flag; Unity would also call OnEnable or OnDisable.
    /// </summary>
    public void SetActive(bool value) => m_Active = value;

    public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

    public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// This also searches inactive objects, while Unity's GetComponentInChildren without arguments
    /// skips them.
    /// </summary>
    public T GetComponentInChildren<T>()
    {
        T found = GetComponent<T>();
        for (int i = 0; found == null && i < transform.childCount; i++)
        {
            found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
        }
        return found;
    }

    public void SendMessage(string methodName, object value)
    {
        foreach (Component component in Components)
        {
            (component as MonoBehaviour)?.Call(methodName, value);
        }
    }

    internal static GameObject Asset(string name)
    {
        GameObject asset = new GameObject(name);
        Engine.Objects.Remove(asset);
        return asset;
    }

    /// <summary>
    /// Awake runs at once here, even on an inactive object. Unity waits until the object is
    /// activated.
    /// </summary>
    private Component Attach(Component component)
    {
        component.m_GameObject = this;
        m_Components.Add(component);
        (component as MonoBehaviour)?.Call("Awake");
        return component;
    }

    /// <summary>Copies this object with its children and their fields; each copy gets events of its own.</summary>
    internal GameObject Clone(Transform parent)
    {
        GameObject copy = new GameObject(name) { m_Active = m_Active };
        copy.transform.SetParent(parent);
        foreach (Component component in m_Components)
        {
            Component clone = (Component)Activator.CreateInstance(component.GetType());
            for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(UnityEventBase).IsAssignableFrom(field.FieldType))
                    {
                        // Every instance field, private ones too, is copied by reference. Unity
                        // copies only serialized fields and repoints references within the copied
                        // hierarchy to the copies, while these still point at the originals.
                        field.SetValue(clone, field.GetValue(component));
                    }
                }
            }
            copy.Attach(clone);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.Clone(copy.transform);
        }
        return copy;
    }

    internal void Remove()
    {
        transform.SetParent(null);
        RemoveTree();
    }

    private void RemoveTree()
    {
        Engine.Objects.Remove(this);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.RemoveTree();
        }
    }
}

public class Component : Object
{
    internal GameObject m_GameObject;

    public GameObject gameObject => m_GameObject;
    public Transform transform => m_GameObject.transform;

    public T GetComponent<T>() => m_GameObject.GetComponent<T>();
}

public class Transform : Component
{
    private Transform m_Parent;
    private readonly List<Transform> m_Children = new List<Transform>();
    private Vector3 m_LocalPosition;
    private Quaternion m_LocalRotation = Quaternion.identity;

    public Transform parent => m_Parent;
    public int childCount => m_Children.Count;
    public Vector3 forward => rotation * Vector3.forward;

    public Vector3 position
    {
        get => m_Parent == null ? m_LocalPosition : m_Parent.position + m_Parent.rotation * m_LocalPosition;
        set => m_LocalPosition = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
    }

    public Quaternion rotation
    {
        get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
        set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
    }

    public Transform GetChild(int index) => m_Children[index];

    /// <summary>
    /// The local position and rotation are kept, so the world pose changes. Unity's SetParent keeps
    /// the world pose by default.
    /// </summary>
    public void SetParent(Transform parent)
    {
        m_Parent?.m_Children.Remove(this);
        m_Parent = parent;
        parent?.m_Children.Add(this);
    }
}

public class MonoBehaviour : Component
{
    private bool m_Started;
    private readonly List<Stack<IEnumerator>> m_Routines = new List<Stack<IEnumerator>>();

    public void StartCoroutine(IEnumerator routine)
    {
        Stack<IEnumerator> stack = new Stack<IEnumerator>(new[] { routine });
        if (Step(stack))
        {
            m_Routines.Add(stack);
        }
    }

    public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Repeat(methodName, time, repeatRate));

    private IEnumerator Repeat(string methodName, float time, float repeatRate)
    {
        yield return new WaitForSeconds(time);
        while (true)
        {
            Call(methodName);
            yield return new WaitForSeconds(repeatRate);
        }
    }

    internal object Call(string methodName, params object[] args)
    {
        MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
    }

    /// <summary>One frame: Start before the first Update, Update, then the coroutines that were waiting.</summary>
    internal void Tick()
    {
        Stack<IEnumerator>[] routines = m_Routines.ToArray();
        if (!m_Started)
        {
            m_Started = true;
            if (Call("Start") is IEnumerator start)
            {
                StartCoroutine(start);
            }
        }
        Call("Update");
        foreach (Stack<IEnumerator> routine in routines)
        {
            if (!Step(routine))
            {
                m_Routines.Remove(routine);
            }
        }
    }

    /// <summary>Runs a coroutine, and the ones it yields, to its next wait; false once it has ended.</summary>
    private static bool Step(Stack<IEnumerator> routine)
    {
        while (routine.Count > 0)
        {
            IEnumerator top = routine.Peek();
            if (!top.MoveNext())
            {
                routine.Pop();
            }
            else if (top.Current is IEnumerator nested)
            {
                routine.Push(nested);
            }
            else
            {
                return true;
            }
        }
        return false;
    }
}

public class WaitUntil : IEnumerator
{
    private readonly Func<bool> m_Predicate;

    public WaitUntil(Func<bool> predicate) => m_Predicate = predicate;

    public object Current => null;
    public bool MoveNext() => !m_Predicate();
    public void Reset()
    {
    }
}

public class WaitForSeconds : WaitUntil
{
    public WaitForSeconds(float seconds) : base(Until(Time.time + seconds))
    {
    }

    private static Func<bool> Until(float end) => () => Time.time >= end;
}

public class AsyncOperation
{
}

public class Collider : Component
{
}

public class Renderer : Component
{
    public Material material { get; } = new Material();
}

public class Material
{
    private readonly SortedDictionary<string, object> m_Values = new SortedDictionary<string, object>();

    public void SetColor(string name, Color value) => m_Values[name] = value;
    public void SetTextureOffset(string name, Vector2 value) => m_Values[name + " offset"] = value;

    public override string ToString() => string.Join(" ", m_Values);
}
