/*
 * Panel shown and hidden by scaling between one and zero instead of toggling activation, so the
 * object stays active. Open stores a close callback that the close button invokes. The button does
 * not hide the panel itself; the callback must call Close.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UniWebViewPanel : InstanceUI<UniWebViewPanel>
{
    public Button closeButton;
    
    System.Action actionClose;

    bool open = false;
    
    protected override void DoStart()
    {
        closeButton.onClick.AddListener(CloseButton);
    }
    

    public void CloseButton()
    {
        // With no callback stored, the button does nothing.
        if (actionClose != null)
            actionClose();
    }


    public bool _Open
    {
        get {
            return open;
        }
        // Changes only the flag; the scale is left untouched.
        set {
            open = value;
        }
    }
    

    public void Open(System.Action _actionClose)
    {
        open = true;
        transform.localScale = Vector3.one;
        actionClose = _actionClose;
    }
    
    public void Close()
    {
        open = false;
        transform.localScale = Vector3.zero;
    }
}
