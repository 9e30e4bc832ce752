/*
 * Loads the award table once and opens the prize panel for an award id. InitConfig must run before
 * OpenAward, which looks the id up and hands the award's resource name and text to OpenPrizePanel.
 * The panel prefab is added through the UI manager on first use and held in goPrize until
 * DeletePrizeUI removes it. PrizePanel.Close calls DeletePrizeUI, so the next award adds a fresh
 * panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GetPrizeLogic : InstanceBehaviour<GetPrizeLogic>
{
    private GameObject goPrize = null;

    public Dictionary<int, Data_Award> mAward;
    private int prizeId = 0;
    public string awardTxtName = "award";
    
    public void InitConfig()
    {
        // Loads only once; later calls keep the existing table.
        if (mAward == null)
        {
            mAward = ReadTable.Read<Dictionary<int, Data_Award>>(SingletonBehaviour<ResourceManager>.Instance.GetResource<TextAsset>(ResourceSource.lobby, "config/", awardTxtName).text);
        }
    }

    /// <summary>
    /// 通过奖品ID和奖品值来领取奖品
    /// </summary>
    /// <param name="prizeId"></param>
    /// <param name="prizeValue"></param>
    public void OpenAward(ResourceSource sourceType, int prizeId, string prizeValue, System.Action prizeComplete)
    {
        // An id the table does not hold gives null, so the checks below open nothing.
        Data_Award dataAward;
        mAward.TryGetValue(prizeId, out dataAward);


        Debug.Log("prizeId = " + prizeId + "dataAward.award_res" + (dataAward != null ? dataAward.award_res : null) + "prizeValue" + prizeValue);

        // An unknown id, id 0, or an award_type other than "1" or "2" opens nothing. In those cases
        // prizeComplete is never called.
        if (dataAward != null && prizeId != 0)
        {
            // Type "2" fills the description's {0} with prizeValue, e.g. "Won {0} coins" with "50"
            // shows "Won 50 coins"; type "1" shows no text.
            if(dataAward.award_type == "2")
            {
                
                OpenPrizePanel(sourceType, dataAward.award_res, string.Format(dataAward.award_desc, prizeValue), prizeComplete);
            }
            else if (dataAward.award_type == "1")
            {
               
                OpenPrizePanel(sourceType, dataAward.award_res, string.Empty, prizeComplete);
            }
           
            
        }

    }

    public void OpenPrizePanel(ResourceSource sourceType,string awardRes, string value, System.Action complete)
    {
        
        // A panel is created only when none is held, so repeated opens reuse it.
        if (goPrize == null)
        {
            goPrize = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.lobby, "prefab/award/", "prizepanel");
            SingletonBehaviour<UIManager>.Instance.AddUI(goPrize, Anchor.Center_Center);
        }
        
        PrizePanel.Instance.Open(sourceType, awardRes, value, complete);
    }

    public void DeletePrizeUI()
    {
        if(goPrize != null)
        {
            SingletonBehaviour<UIManager>.Instance.DeleteUI(goPrize);
            goPrize = null;
        }
    }

}
