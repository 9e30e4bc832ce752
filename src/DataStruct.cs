/*
 * Plain containers with public fields and no behaviour besides one lookup. Most response classes
 * follow the same shape: a msg string, a flag, and a result field holding one object or a list.
 * Field names and types set the shape that Unity serialization reads and writes, so renaming or
 * retyping a field changes that shape. Types differ between classes for similar fields: flag is an
 * int in jsondata_currency and a string elsewhere. The prize and article ids also differ.
 */
using System.Collections.Generic;
using UnityEngine;

#region jsondata_award
[System.Serializable]
public class jsondata_award
{
    public string msg;
    public jsondata_award_result result;
    public string flag;
}

[System.Serializable]
public class jsondata_award_result
{
    public string prizeName;
    public string prizeType;
    public int prizeId;
    public string url;
    public int orgId;
    public float prizeValue;
}
#endregion

#region jsondata_bag
[System.Serializable]
public class jsondata_bag
{
    public string msg;
    public List<jsondata_backpack> result;
    public string flag;
    public string quantity;

    /// <summary>
    /// Scans result in order and returns the first entry whose backpackType equals type exactly. It
    /// returns null when nothing matches. result must be non-null, or reading Count throws.
    /// </summary>
    public jsondata_backpack GetBackpackByType(string type)
    {
        for (int i = 0; i < result.Count; i++)
        {
            if (result[i].backpackType == type)
                return result[i];
        }

        return null;
    }
}

[System.Serializable]
public class jsondata_backpack_data
{
    public int articleQy;
    public string articleid;
    public int id;
    public string time;
    public int timeLimit;
}

[System.Serializable]
public class jsondata_backpack
{
    public string backpackType;
    public List<jsondata_backpack_data> backpacklist;
    public string quantity;
}
#endregion

#region jsondata_business
[System.Serializable]
public class jsondata_business
{
    public string msg;
    public List<jsondata_business_data> result;
    public string flag;
}

[System.Serializable]
public class jsondata_business_data
{
    public string storeName;
    public string address;
    public string storeLoc;
    public string storeDesc;
    public string mi;
}
#endregion

#region jsondata_currency
[System.Serializable]
public class jsondata_currency
{
    /// <summary>
    /// An int here, while every other flag in this file is a string.
    /// </summary>
    public int flag;
    public jsondata_currency_num result;
    public string content;
    public string msg;
}

[System.Serializable]
public class jsondata_currency_num
{
    public float numberCurrency;
}
#endregion

#region jsondata_easyar_key
public class jsondata_easyar_key
{
    public string msg;
    public string result;
    public string flag;
}

#endregion

#region jsondata_exchange
[System.Serializable]
public class jsondata_exchange
{
    public string msg;
    public List<jsondata_exchange_data> result;
    public string flag;
}

[System.Serializable]
public class jsondata_exchange_data
{
    /// <summary>
    /// A string here, but an int in jsondata_award_result.
    /// </summary>
    public string prizeId;
    public float prizeValue;
    public string prizeDescription;
    public string prizeName;
}
#endregion

#region jsondata_getCreature
[System.Serializable]
public class jsondata_getCreature
{
    public string msg;
    public List<jsondata_getCreature_data> result;
    public string flag;
}

[System.Serializable]
public class jsondata_getCreature_data
{
    /// <summary>
    /// An int here, but a string in jsondata_backpack_data.
    /// </summary>
    public int articleid;
    public string pid;
}
#endregion

#region jsondata_loginaward
[System.Serializable]
public class jsondata_loginaward
{
    public string msg;
    public List<jsondata_loginaward_data> result;

    public string flag;
}

[System.Serializable]
public class jsondata_loginaward_data
{
    public int articleQy;

    public int article_id;
}
#endregion

#region jsondata_result
[System.Serializable]
public class jsondata_result
{
    public string msg;

    public string flag;

    public string content;

    public string result;
}
#endregion

#region jsondata_shop
[System.Serializable]
public class jsondata_shop
{
    public string msg;
    public List<jsondata_shop_sell_data> acquireMsg;
    public List<jsondata_shop_exchange_list> ExchangeMsg;
    public List<jsondata_shop_buy_data> saleMsg;
    public string flag;
    public string storeID;
    public string longitude;
    public string latitude;
}

//商店 商店回收
[System.Serializable]
public class jsondata_shop_sell_data
{
    public float acquire_price;
    public string goods_id;
    public string acquire_id;
}
//商店 商店兑换
[System.Serializable]
public class jsondata_shop_exchange_list
{
    /// <summary>
    /// Each entry pairs a requireGoodsId with a requireCount.
    /// </summary>
    public List<jsondata_shop_exchange_data> exchangeList;
    public string timeRange;
    public string exchangeId;
    public string exchangeGoodsId;
    public int exchangeCount;
}

[System.Serializable]
public class jsondata_shop_exchange_data
{
    public string requireGoodsId;
    public int requireCount;
}


//商店 商店购买
[System.Serializable]
public class jsondata_shop_buy_data
{
    public string sale_id;
    public string goods_id;
    public float sale_price;
    public int goods_count;
}

[System.Serializable]
public class jsondata_shop_buy_result
{
    public string flag;
    public string msg;
    public string result;
}
#endregion

#region jsondata_voucher
[System.Serializable]
public class jsondata_voucher
{
    public string msg;
    public List<jsondata_voucher_data> result;
    public string flag;
}

[System.Serializable]
public class jsondata_voucher_data
{
    public string id;
    public string VoucherId;
    public string VoucherType;
    public string VoucherQRcode;
    public string VoucherDesc;
    public string VoucherName;
    public string VoucherValidityTime;
    public string VoucherIcon;
    public string isOverdue;
    public string isUsed;
    public string voucherUrl;
}
#endregion
