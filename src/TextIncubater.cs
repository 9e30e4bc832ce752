/*
 * Spawns scrolling message items at random intervals. Start sets the first interval and loads the
 * text table from Resources into a static dictionary. When the countdown passes zero, a message is
 * picked by weight among the rows active now. Its {0} is filled with a partly masked phone number,
 * and a TextItem is created in the scroll area. TextCount follows the live items through each
 * item's destroy callback, and this object's Image is hidden while none remain.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// One message row. activeTime is "start-end", each part an hour*100+minute number. weight sets the
/// row's share in the random pick, and textDesc is a format string for the phone number.
/// </summary>
public class Data_DMTexts
{
    public string id;
    public string activeTime;
    public int weight;
    public string textDesc;
    
}

public class TextIncubater : MonoBehaviour
{
    public TextItem item;


    public int MinIntervalTime = 10;
    public int MaxIntervalTime = 30;
    public RectTransform ScrollArea;
    [SerializeField]
    private float IntervalTime;


    private int TextCount;

    public static Dictionary<string, Data_DMTexts> dmConfig;
    //phone num prefixes
    private int[] phoneNums = { 134, 135, 136, 137, 138, 139, 150, 151, 152, 157, 158, 159, 178, 182, 183, 184, 187, 188 };


    void Start()
    {
        randomTime();
        InitConfig();
    }


    void InitConfig()
    {
        TextAsset file = Resources.Load("dmText_config", typeof(TextAsset)) as TextAsset;
        dmConfig = ReadTable.Read<Dictionary<string, Data_DMTexts>>(file.text);
    }

    void Update()
    {
        if (TextCount == 0)
        {
            gameObject.GetComponent<Image>().enabled = false;
        }

        IntervalTime -= Time.deltaTime;
        // If no text is picked the timer is not reset, so a pick is retried every frame.
        if(IntervalTime < 0)
        {
            string text = randomText();
            if(!string.IsNullOrEmpty(text))
            {
                CreateItem(text);
                randomTime();
            }
            
        }
            
    }

    string randomText()
    {
        // The upper bound is exclusive, so every prefix can be picked.
        int rindex = UnityEngine.Random.Range(0, phoneNums.Length);
        string phoneNum = phoneNums[rindex].ToString();
        phoneNum += "****";
        int rnum;
        for (int i = 0; i < 4; i++)
        {
            rnum = UnityEngine.Random.Range(0, 10);
            phoneNum += rnum.ToString();
        }

        
        string text = string.Empty;

        Dictionary<string, Data_DMTexts> tempDict = new Dictionary<string, Data_DMTexts>();
        int totalweight = 0;
        foreach (var item in dmConfig)
        {
            var time = System.DateTime.Now;
            // Now is encoded as hour*100+minute, e.g. 14:05 is 1405, and a row counts when it lies
            // between its start and end inclusive.
            int currentT = time.Hour * 100 + System.DateTime.Now.Minute;
            int activeTStart = int.Parse( item.Value.activeTime.Split('-')[0]);
            int activeTEnd = int.Parse( item.Value.activeTime.Split('-')[1]);
            if ( currentT >= activeTStart && currentT <= activeTEnd )
            {
                tempDict.Add(item.Key, item.Value);
                totalweight += item.Value.weight;
            }
        }

        // Weighted pick: with weights 3 and 7, a draw of 0 to 2 picks the first and 3 to 9 the
        // second. With no active rows, totalweight is 0, nothing is picked and an empty string is
        // returned.
        int randomNum = UnityEngine.Random.Range(0, totalweight);
        foreach (var item in tempDict)
        {
            if(randomNum < item.Value.weight)
            {
                text = item.Value.textDesc;
                break;
            }

            randomNum -= item.Value.weight;
        }
        string str =  string.Format(text, phoneNum);
        print("test info====" + phoneNum);
        return str;
    }

    void randomTime()
    {
        IntervalTime = UnityEngine.Random.Range(MinIntervalTime, MaxIntervalTime);
    }

    public void CreateItem(string text)
    {
        TextItem obj = Instantiate(item, ScrollArea);
        obj.enabled = true;
        obj.text = text;
        TextCount++;
        gameObject.GetComponent<Image>().enabled = true;
        obj.SetDestroyCallback(() => {
            TextCount--;
        });
    }

    void CallbackOnItemDestroy()
    {
        TextCount--;
    }

}
