/*
 * Shows the player's masked phone number and gold count in a panel that slides in from the left.
 * On start it parks the panel off screen and requests the gold count. The reply fills both texts,
 * then either places the panel at once if the load progress panel is open, or flags a slide-in
 * that DoUpdate plays once that panel is closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UObject = UnityEngine.Object;

public class lobbyinfopanel : InstanceUI<lobbyinfopanel>
{
    public RectTransform mRoot_Rect;
    public Image mHead_Texture;
    public Text mName;
    public Text mGold;

    /// <summary>
    /// Phone digits from mStartHideIndex up to, but not including, mEndHideIndex are replaced by
    /// stars; for example, 3 and 7 give an 11-digit number three shown digits, four stars and four
    /// shown digits.
    /// </summary>
    public int mStartHideIndex;
    public int mEndHideIndex;

    private bool mTween_Will_Play;
    protected override void DoStart()
    {
        // Sets local x to -350 so the panel starts off to the left.
        mRoot_Rect.localPosition = new Vector3(-350, mRoot_Rect.localPosition.y, mRoot_Rect.localPosition.z);
        Message_Gold();
        mTween_Will_Play = false;
    }

    protected override void DoUpdate(float delta)
    {
        // Plays at most once per request: the flag is cleared right after a one-second InOutBack
        // tween toward world x 50 starts.
        if(mTween_Will_Play && SingletonUI<LoadProgressPanel>.Instance._Open == false)
        {
            Tweener t1 = mRoot_Rect.DOMoveX(50, 1f, false);
            t1.SetEase(Ease.InOutBack);
            mTween_Will_Play = false;
        }
    }

    // 获取人物金币数
    private void Message_Gold()
    {
        SingletonBehaviour<MessageManager>.Instance.HttpSend(MsgUrl.MSG_CurrencyQuery, MessageOK, MessageError, EncryType.DES, GlobalData.gNativeInfo.phoneNum,(int)GameEnum.GoodType.JinBi);
    }

    private void MessageOK(HttpRespondData respond)
    {
        // Leaves everything unchanged when no panel instance exists.
        if(InstanceUI<lobbyinfopanel>.Instance == null)
        {
            return;
        }
        string data = SingletonBehaviour<EncryManager>.Instance.Decrypt(respond.respond, EncryType.DES);
		Debug.Log("data" + data);
		jsondata_currency jsondata = JsonUtility.FromJson<jsondata_currency>(data);
        mGold.text = jsondata.result.numberCurrency.ToString();
        char[] nameArr = GlobalData.gNativeInfo.phoneNum.ToCharArray();
        // The index is also bounded by the string length, so a short phone number is not over-run.
        for(int i = mStartHideIndex; i < mEndHideIndex && i < nameArr.Length; i ++)
        {
            nameArr[i] = '*';
        }
        mName.text = new string(nameArr);

        if (SingletonUI<LoadProgressPanel>.Instance._Open)
        {
            mRoot_Rect.localPosition = new Vector3(50, mRoot_Rect.localPosition.y, mRoot_Rect.localPosition.z);
            mTween_Will_Play = false;
        }
        else
        {
            mRoot_Rect.localPosition = new Vector3(-350, mRoot_Rect.localPosition.y, mRoot_Rect.localPosition.z);
            mTween_Will_Play = true;
        }
    }

    private void MessageError(HttpRespondData respond)
    {
        // On an error, the panel stays parked off screen and neither text is set.
        if (InstanceUI<lobbyinfopanel>.Instance == null)
        {
            return;
        }
    }

}
