using UnityEngine;

/// <summary>
/// Base of the lobby and AR panels; the same lifecycle as the main UI panels.
/// </summary>
public class InstanceUI<T> : SingletonUI<T> where T : MonoBehaviour
{
}
