/*
 * Tracks whether the lock panel is shown and shows or hides it by scaling to one or zero. Setting
 * _Open changes only the flag, not the scale.
 */
using UnityEngine;

public class ArLockPanel : InstanceUI<ArLockPanel> {

    private bool open;


    public bool _Open
    {
        get
        {
            return open;
        }
        set
        {
            open = value;
        }
    }


    /// <summary>
    /// 打开ui
    /// </summary>
    public void Open()
    {
        open = true;
        this.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 关闭UI
    /// </summary>
    public void Close()
    {
        open = false;
        this.transform.localScale = Vector3.zero;
    }

}
