/*
 * Bootstraps the app's persistent manager object. On init it attaches the core singleton
 * components, loads GameConfig, adds the platform-specific native and Bluetooth managers and an
 * optional version label, then keeps itself alive across scene loads. Update drives the per-frame
 * ticks of the sound, message and package-label managers. Exit sends the recorded operation codes,
 * and OnPlugRelease clears the native info and asks the native manager to quit.
 */
using UnityEngine;

public class GlobalManager:SingletonBehaviour<GlobalManager>
{
    protected override void DoInit()
    {
        AddGlobalComponent();
        GameObject.DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        SoundManager.Instance.OnUpdate(Time.deltaTime);
        MessageManager.Instance.OnUpdate(Time.deltaTime);

        // PackageShowManager is only added when show_package_version is set, hence the null check.
        if (PackageShowManager.Instance != null)
        {
            PackageShowManager.Instance.OnUpdate(Time.deltaTime);
        }
    }

    void AddGlobalComponent()
    {
        gameObject.AddComponent<EncryManager>();
        gameObject.AddComponent<MessageManager>();
        gameObject.AddComponent<ResourceManager>();
        gameObject.AddComponent<UIManager>();
        gameObject.AddComponent<LogicManager>();
        gameObject.AddComponent<GloSceneManager>();
        gameObject.AddComponent<SoundManager>();
        gameObject.AddComponent<OpcodeManager>();
        gameObject.AddComponent<PlugStateManager>();

        // The config must load before the native manager and the package label are chosen, because
        // both read gPlug_Conf.
        GameConfig.LoadConf();
        //用来调用原生的一些方法
        AddNativeManager();

        //用来连接标签 或调用蓝牙一类(已弃用)
        AddBlueToothManager();
        //显示版本号
        AddShowPackageLabel();
    }

    void AddBlueToothManager()
    {
        RuntimePlatform _platform = GameHelper.GetPlatform();
        if (_platform == RuntimePlatform.Android)
            gameObject.AddComponent<AndroidBluetoothManager>();
        else if (_platform == RuntimePlatform.IPhonePlayer)
            gameObject.AddComponent<IOSBluetoothManager>();
        else
            gameObject.AddComponent<WindowsBluetoothManager>();
    }

    void AddNativeManager() {
        // Non-native packages get the Windows native manager on every platform.
        if (GameConfig.gPlug_Conf.is_native_package == false) {
            gameObject.AddComponent<WindowsNativeManager>();
            return;
        }

        RuntimePlatform _platform = GameHelper.GetPlatform();
        if (_platform == RuntimePlatform.Android) {
            gameObject.AddComponent<AndoridNativeManager>();
        }
        else if (_platform == RuntimePlatform.IPhonePlayer)
        {
            gameObject.AddComponent<IOSNativeManager>();
        }
        else
        {
            gameObject.AddComponent<WindowsNativeManager>();
        }
    }

    void AddShowPackageLabel() {
        if (GameConfig.gPlug_Conf.show_package_version)
        {
            gameObject.AddComponent<PackageShowManager>();
        }
    }

    public void ExitPlug() {
        //弹确认窗
        SingletonUI<NoticePanel>.Instance.Open("您确定退出?", () => { Exit(); }, () => { SingletonUI<NoticePanel>.Instance.Close(); });
    }

    public void Exit() {
        // Release happens through OpcodeManager: its success and failure callbacks both call
        // OnPlugRelease, and an empty record calls the success path directly.
        OpcodeManager.Instance.SendOperate();
        
    }

    public void OnPlugRelease()
    {
        GlobalData.gNativeInfo = null;
        NativeManager.Instance.QuitPlug();
    }

    void OnApplicationFocus(bool focus)
    {
        // Losing focus saves the operation record to PlayerPrefs; regaining focus removes the
        // closing entries added on pause.
        OpcodeManager.Instance.OnFocusRecord(focus);
    }
}
