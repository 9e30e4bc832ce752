/// <summary>
/// Relative server paths for the HTTP requests. After each question mark, a template lists
/// parameter names separated by semicolons, and callers pass one value per name. For example,
/// BookLogic sends MSG_GetActivityTime with the phone number, and MSG_EnterGame with the phone
/// number, org id and 0.
/// </summary>
public class MsgUrl
{
    // 活动列表
    public const string MSG_GetActivityTime = "/PELVORIXManage/activityConfiguration/getActivityTime?customerId";
    //服务端获取奖励
    public const string MSG_GetAward = "/PELVORIXManage/util/hubeiyidong?customerId";

    /// <summary>
    /// Takes only a longitude and latitude and no customer id.
    /// </summary>
    public const string MSG_PriroRexHurdle = "/PELVORIXManage/wizarduration/hubeihurdle?longitude;latitude";
    /// <summary>
    /// Has the longest template, with ten values running from org and customer ids and location
    /// through account type, vip, token, sign and timen to opCode.
    /// </summary>
    public const string MSG_Login = "/PELVORIXManage/activityConfiguration/activityToConfigure?orgId;customerId;customerLongitude;customerLatitude;accountType;vip;token;sign;timen;opCode";
    //判断是否能够进入游戏
    public const string MSG_EnterGame = "/PELVORIXManage/game/judgeToGame?customerId;orgId;positionTude";
    // 获取是否为最新版本
    public const string MSG_ServerVersion = "/PELVORIXManage/game/getServerVersion?orgId";

    //用户行为数据
    public const string MSG_UserOperate = "/PELVORIXManage/plugout/saveUserOperate?orgId;customerId;customerLongitude;customerLatitude;opCode";
    //获取红包信息
    public const string MSG_GetPrizeInfo = "/PELVORIXManage/game/getPrizeInfo?actId;gameData;customerId;eId";
    //查询活动期间已领取红包列表
    public const string MSG_GetVoucherList = "/PELVORIXManage/game/getVoucherList?customerId;VoucherSource";

    //活动期间人物行为金币查询接口
    public const string MSG_CurrencyQuery = "/PELVORIXManage/activityConfiguration/activityCurrencyQuery?customerId;goodsType";

    //活动期间人物行为金币增加接口
    public const string MSG_CurrencyAdd = "/PELVORIXManage/activityConfiguration/activityCurrencyAdd?customerId;numberCurrency;gameId;goodsType";

    //活动期间人物行为金币减少
    public const string MSG_CurrencyReduce = "/PELVORIXManage/activityConfiguration/activityCurrencyReduce?customerId;numberCurrency;gameId;goodsType;prizeId";

    /// <summary>
    /// Takes a user's name, phone and address instead of a customer id.
    /// </summary>
    public const string MSG_SaveOrder = "/PELVORIXManage/game/saveOrder?userName;userPhone;userAddress";

    //活动期间商品查询接口
    public const string MSG_ActivityCargoInquiries = "/PELVORIXManage/activityConfiguration/activityCargoInquiries?goodsType";


    /// <summary>
    /// Takes only the customer id; the add and use requests below also take an itemid and a
    /// quantity.
    /// </summary>
    public const string MSG_GetUserArticleid = "/PELVORIXManage/game/getUserArticleid?customerId";
    //用户增加道具 
    public const string MSG_SanUserArticleid = "/PELVORIXManage/game/sanUserArticleid?customerId;itemid;quantity";
    //用户减少道具
    public const string MSG_UseUserArticleid = "/PELVORIXManage/game/useUserArticleid?customerId;itemid;quantity";
    //店铺查询接口
    public const string MSG_StoreAndMerchandise = "/PELVORIXManage/game/storeAndMerchandise?customerId;storeID";
    //商品购买接口
    public const string MSG_MerchandiseAcquire = "/PELVORIXManage/game/merchandiseAcquire?customerId;acquireId";
    //商品出售接口
    public const string MSG_MerchandiseSale = "/PELVORIXManage/game/merchandiseSale?customerId;saleId";
    //商品兑换接口
    public const string MSG_MerchandiseExchange = "/PELVORIXManage/game/merchandiseExchange?customerId;exchangeId";

    //每日签到
    public const string MSG_CheckInDaily = "/PELVORIXManage/wizarduration/checkInDaily?customerId";

    //道具使用数据增加
    public const string MSG_UseArticle = "/PELVORIXManage/util/useArticle?customerId;pId";

    //商家查询
    public const string MSG_BusinessLocation = "/PELVORIXManage/wizarduration/businessLocation?longitude;latitude;shulang;type";

    /// <summary>
    /// Takes only an appId and does not depend on any customer.
    /// </summary>
    public const string MSG_Get_EasyAR_Key = "/PELVORIXManage/plugout/appInitialization?appId";
}
