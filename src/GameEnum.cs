/// <summary>
/// Groups the game's enums for game state, bag category, good type and wall ball type. Values are
/// explicit and not contiguous: GoodType has no 6, and WallBallType sits at 0 and in the 101, 201
/// and 301 ranges, so stored numbers map by value rather than by position.
/// </summary>
public class GameEnum
{
    public enum GameState
    {
        None = 0,
        Scan = 1,
        Bluetooth = 2,
        Game = 3,
        End = 4
    }

    public enum BagType
    {
        Elf = 1, //精灵
        Prop = 2, //道具
        Coupon = 3,//卡券
        Task = 4, //任务
        
    }

    public enum GoodType
    {
        LiuLiang = 1,	    //流量
         JiFen = 2,	        //积分
         JinBi = 3,	        //金币
         ShiWu = 4,	        //实物
         HuaFei = 5,        //话费
         CustonJinBi = 7,	//自定义金币
    }

    public enum WallBallType
    {
        SuiJi = 0,
        JinBi = 101,
        LiuLiang = 102,
        HuaFei = 103,
        ShiWu = 104,
        JiFen = 201,
        SuDu = 202,
        ZhuangShi = 301,
        PaiFang = 302,
        LuBiao = 303,
        


    }
}
