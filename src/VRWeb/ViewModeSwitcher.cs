/*
 * Exposes its own transform as the rig's transform.
 */
using UnityEngine;

namespace Nuro.VRWeb.Core.Rig;

public class ViewModeSwitcher : MonoBehaviour
{
    public Transform RigTransform => transform;
}
