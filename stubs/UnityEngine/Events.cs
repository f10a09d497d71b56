// Stand-in for the Unity engine's events, written from its callers.
namespace UnityEngine.Events;

public delegate void UnityAction();

public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

public abstract class UnityEventBase
{
}

public class UnityEvent : UnityEventBase
{
    private UnityAction m_Calls;

    public void AddListener(UnityAction call) => m_Calls += call;
    public void RemoveAllListeners() => m_Calls = null;
    public void Invoke() => m_Calls?.Invoke();
}

public class UnityEvent<T0, T1> : UnityEventBase
{
    private UnityAction<T0, T1> m_Calls;

    public void AddListener(UnityAction<T0, T1> call) => m_Calls += call;
    public void Invoke(T0 arg0, T1 arg1) => m_Calls?.Invoke(arg0, arg1);
}
