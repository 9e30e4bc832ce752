/*
 * Moves one text line leftward across its parent area. Start sets the text and a random colour,
 * and sizes the item to the text's preferred width. It places the item at an x equal to the area's
 * width and at a random height within the area. Update moves it left by speed units per second.
 * Once the item's x falls below minus its own width, Update calls the destroy callback and
 * destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


/// <summary>
/// configger the animation of background text
/// </summary>
public class TextItem : MonoBehaviour {

    public string text = string.Empty;
    private Action OnDestroyCallback;
    public float speed;
    public Text currentText;

    float TextYPos;
	// Use this for initialization
	void Start () {

        TextArea = transform.parent as RectTransform;
        SelfTran = transform as RectTransform;
        currentText.text = text;
        //generate text postion
        currentText.color = TextColors[UnityEngine.Random.Range(0, TextColors.Length)];

        // When the item is at least as tall as the area, TextYPos stays 0.
        if(TextArea.rect.height - SelfTran.rect.height > 0)
        {
            TextYPos = -1 * UnityEngine.Random.Range(0f, TextArea.rect.height - SelfTran.rect.height);
        }

        

        SelfTran.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, currentText.preferredWidth);
        SelfTran.localPosition = new Vector3(TextArea.rect.width, TextYPos, 0);

    }


    /// <summary>
    /// Update calls this callback directly when the item leaves, so it must be set before then.
    /// </summary>
    public void SetDestroyCallback(Action callback)
    {
        OnDestroyCallback = callback;
    }
	
	// Update is called once per frame
	void Update () {
        if(speed != 0)
        {
            float offSetX = transform.localPosition.x - speed * Time.deltaTime;
            SelfTran.localPosition = new Vector3(offSetX, TextYPos, 1);

            if (transform.localPosition.x < -SelfTran.rect.width)
            {
                OnDestroyCallback();
                GameObject.Destroy(gameObject);
            }
        }
        
      
    }
    public Color[] TextColors;
   
    private RectTransform TextArea;
    private RectTransform SelfTran;
};
