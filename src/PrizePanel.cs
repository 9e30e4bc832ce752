/*
 * Shows an award prefab loaded from the given resource source, parents it under this panel at the
 * centre and sets its text. The completion callback passed to Open is stored. Close runs it after
 * hiding the panel and deleting the prize UI through GetPrizeLogic.
 */
using System;
using UnityEngine;

/// <summary>
/// 领奖界面
/// </summary>
public class PrizePanel : InstanceUI<PrizePanel>
{
    /// <summary>
    /// 当前UI是否打开
    /// </summary>
    private bool open;

    private System.Action complete;

    /// <summary>
    /// 奖品预制体
    /// </summary>
    private GameObject award;


    /// <summary>
    /// 当前UI是否打开
    /// </summary>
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
    /// 打开UI
    /// </summary>
    public void Open(ResourceSource sourceType, string resAward, string value, System.Action _complete)
    {
        open = true;
        complete = _complete;

        // The loaded object needs RectTransform and PrizeItem components for the lines that
        // follow.
        award = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(sourceType, "prefab/award/", resAward);

        
        award.transform.SetParent(gameObject.transform);
        award.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        award.transform.localScale = Vector3.one;
        award.GetComponent<PrizeItem>().SetText(value);

        this.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 关闭UI
    /// </summary>
    public void Close()
    {
        open = false;
        this.transform.localScale = Vector3.zero;

        GetPrizeLogic.Instance.DeletePrizeUI();

        if (complete != null)
        {
            complete();
        }
    }
    
}
