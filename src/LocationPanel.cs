/*
 * Shows or hides a location popup by scaling it to one or zero; InitButton must run once to wire
 * the close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationPanel : InstanceUI<LocationPanel> {

    public Button closeButton;


    public void InitButton()
    {
        closeButton.onClick.AddListener(Close);
    }
    public void Open()
    {
        this.transform.localScale = Vector3.one;
    }

    public void Close()
    {
        this.transform.localScale = Vector3.zero;
    }
}
