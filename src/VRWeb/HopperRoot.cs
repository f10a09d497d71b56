/*
 * Keeps the root alive across scene loads and maps each manager type to its instance. Register
 * needs the root's Awake to have run first, since it reads s_Instance directly. Get gives null
 * before then or for a type that was never registered.
 */
using System;
using System.Collections.Generic;
using Nuro.VrWeb.Utils;
using UnityEngine;

namespace VRWeb.Core.HopperRoot;

/// <summary>The hopper's root object, kept across scene loads; the managers register with it.</summary>
public class HopperRoot : MonoBehaviour
{
    private static HopperRoot s_Instance;
    private readonly Dictionary<Type, object> m_Managers = new Dictionary<Type, object>();

    private void Awake()
    {
        s_Instance = this;
        DontDestroyOnLoad(gameObject);
        UserPreferences.Load();
    }

    public static T Get<T>() where T : class => s_Instance?.m_Managers.GetValueOrDefault(typeof(T)) as T;

    /// <summary>
    /// Registering a type again replaces its manager.
    /// </summary>
    internal static void Register(Type type, object manager) => s_Instance.m_Managers[type] = manager;
}
