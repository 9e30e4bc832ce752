using UnityEngine;

/// <summary>
/// Base of the scene logic: the managers' lifecycle (latest instance, DoInit on Awake), with DoUpdate every frame.
/// </summary>
public class InstanceBehaviour<T> : SingletonBehaviour<T> where T : MonoBehaviour
{
    protected virtual void Update()
    {
        OnUpdate(Time.deltaTime);
    }
}
