//资源来源
public enum ResourceSource
{
    plug,
    lobby,
    game,
    ar_pluginsupport,
}

//资源位置
public enum ResourceLocation
{
    Net_Bundle,
    Editor_Resource,
    Local_Bundle_Cache,
    Local_Bundle_StreamingAssets,
}

//加密方式
public enum EncryType
{
    None,
    RSA,
    DES,
    // Values only, RSA-encrypted: the login's key=value form would pass RSA's 117 bytes.
    SimpleRSA = None,
}

//UI锚点
public enum Anchor
{
    Left_Top,
    Left_Center,
    Left_Bottom,
    Center_Top,
    Center_Center,
    Center_Bottom,
    Right_Top,
    Right_Center,
    Right_Bottom,
}

public enum BluetoothState
{
    Close,
    Open,
    Device,
}

public enum BookState
{
    None,
    Select,
    Back,
}

//插件操作码
public enum OperateCode
{
    Plug_UnDefined = 99,
    Plug_OpenMenu = 10001,
    Plug_CloseMenu = 10002,
    // Base of an activity's codes: Plug_SceneFlag + activity index * 100 + the code within the activity.
    Plug_SceneFlag = 20000,
}

//服务器接收的操作码
public enum EOperateOpcode
{
    StartGame = 7,
    GoExit = 8,
    ReqActConf = 10000,
}
