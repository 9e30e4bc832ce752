/*
 * Shows an award's text; clicking its image closes the prize panel, which also runs the panel's
 * completion callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeItem : MonoBehaviour {

    public Text textValue;
    public Image awardImage;

	// Use this for initialization
	void Start ()
    {
       awardImage.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(Close);
    }

    public void SetText(string value)
    {
        textValue.text = value;
    }

    void Close()
    {
        PrizePanel.Instance.Close();
    }
}
