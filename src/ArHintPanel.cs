/*
 * Shows a hint image loaded by name from the lobby icon resources, and hides it by scaling to
 * zero. InitButton must run before the close button does anything. Closing also asks the AR logic
 * to show the lock panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArHintPanel : InstanceUI<ArHintPanel> {

    public Image hintImage;
    public Button closeButton;

    public void InitButton()
    {
        closeButton.onClick.AddListener(Close);
    }

    public void Open(string name)
    {
        SetIcon(name);
        this.transform.localScale = Vector3.one;
    }

    public void Close()
    {
        PriroRexArLogic.Instance.ShowLockPanel();
        this.transform.localScale = Vector3.zero;
    }

    void SetIcon(string textureName)
    {
        Texture2D texture = SingletonBehaviour<ResourceManager>.Instance.GetResource<Texture2D>(ResourceSource.lobby, "icon/", textureName);
        // A missing texture leaves the previous sprite in place.
        if (texture != null)
        {
            hintImage.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0, 0));
        }
        
    }
}
