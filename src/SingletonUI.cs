using UnityEngine;

/// <summary>
/// Base of the main UI panels: the instance is set on Awake, DoStart runs on Start and DoUpdate every frame.
/// </summary>
public class SingletonUI<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = this as T;
    }

    protected virtual void Start()
    {
        DoStart();
    }

    protected virtual void Update()
    {
        DoUpdate(Time.deltaTime);
    }

    protected virtual void DoStart()
    {
    }

    protected virtual void DoUpdate(float delta)
    {
    }
}
