/*
 * Moves the rig to a point and turns it to face the horizontal part of a direction.
 */
using System;
using UnityEngine;

namespace Nuro.VRWeb.Core.Rig;

public class RigPositioner : MonoBehaviour
{
    public void SetUserPositionAndForwardDirection(Vector3 position, Vector3 forward)
    {
        transform.position = position;
        // The angle is measured from +z. For forward (1,0,0), Atan2(1,0) is 90 degrees.
        transform.rotation = Quaternion.Euler(0, MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI, 0);
    }
}
