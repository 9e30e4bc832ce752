using UnityEngine;

/// <summary>
/// Base of the managers: one instance, set on Awake, which then runs DoInit. DoUpdate runs only when
/// OnUpdate is called (GlobalManager.Update drives it); there is no Update here.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = this as T;
        DoInit();
    }

    protected virtual void DoInit()
    {
    }

    public void OnUpdate(float delta)
    {
        DoUpdate(delta);
    }

    protected virtual void DoUpdate(float delta)
    {
    }
}
