/*
 * Relays its object's trigger enter and exit events, with the other collider, to one event whose
 * listeners tell the two apart by TriggerType.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Nuro.VRWeb.Tracking;

public class TriggerForwarder : MonoBehaviour
{
    public enum TriggerType
    {
        OnEnter,
        OnExit
    }

    public UnityEvent<Collider, TriggerType> onTrigger = new UnityEvent<Collider, TriggerType>();

    private void OnTriggerEnter(Collider other) => onTrigger.Invoke(other, TriggerType.OnEnter);

    private void OnTriggerExit(Collider other) => onTrigger.Invoke(other, TriggerType.OnExit);
}
