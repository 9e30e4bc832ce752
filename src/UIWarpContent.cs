using UnityEngine;

/// <summary>
/// A vertical list whose rows (UIWarpContentItem) are placed by index and filled through onInitializeItem.
/// </summary>
public class UIWarpContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int dataIndex);

    public OnInitializeItem onInitializeItem;

    public float cellHeight = 100;

    public Vector3 getLocalPositionByIndex(int index)
    {
        return new Vector3(0, -index * cellHeight, 0);
    }
}
