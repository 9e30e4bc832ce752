/*
 * Marks one item of a UIWarpContent. Assigning Index moves the item to the position its owner
 * computes, resets its scale, renames it, and calls the owner's onInitializeItem callback.
 * WarpContent must be set before Index.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class UIWarpContentItem : MonoBehaviour
{
    private int index;

    private UIWarpContent warpContent;

    private void OnDestroy()
    {
        this.warpContent = null;
    }

    public UIWarpContent WarpContent
    {
        set
        {
            this.warpContent = value;
        }
    }

    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            this.index = value;
            Debug.Log("gameObject.name " + index);
            // Throws if WarpContent has not been assigned.
            transform.localPosition = this.warpContent.getLocalPositionByIndex(this.index);
            transform.localScale = Vector3.one;
            // Zero-pads single digits: 7 becomes 07 and 12 stays 12, while -1 becomes 0-1.
            gameObject.name = index >= 10 ? string.Empty + index : "0" + index;
            // A negative index still positions the item but skips the callback.
            if (this.warpContent.onInitializeItem != null && this.index >= 0)
            {
                this.warpContent.onInitializeItem(gameObject, this.index);
            }
        }
    }
}
