using UnityEngine;

/// <summary>
/// Base of the scene logic: the latest instance, DoInit on Awake, DoUpdate every frame.
/// </summary>
public class InstanceBehaviour<T> : MonoBehaviour where T : MonoBehaviour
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

    protected virtual void Update()
    {
        DoUpdate(Time.deltaTime);
    }

    protected virtual void DoUpdate(float delta)
    {
    }
}
