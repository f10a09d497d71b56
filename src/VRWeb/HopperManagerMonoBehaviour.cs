using UnityEngine;

namespace VRWeb.Core;

/// <summary>Base of the hopper's managers: each registers itself with the HopperRoot as T.</summary>
public abstract class HopperManagerMonoBehaviour<T> : MonoBehaviour where T : class
{
    protected void RegisterManager() => HopperRoot.HopperRoot.Register(typeof(T), this);
}
