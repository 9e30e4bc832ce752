/*
 * Drives an AR treasure hunt in the lobby: it fetches an EasyAR key, waits for a GPS fix, asks the
 * server whether the location qualifies, then creates image targets and, once one is found, drops
 * a treasure box the user taps to request a prize. Most steps run from Update, which polls the AR
 * target state, the GPS location and taps every frame, while server replies flip flags that later
 * frames act on. Boolean flags and animName gate each stage so a request is not repeated while one
 * is pending.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PriroRexArLogic : InstanceBehaviour<PriroRexArLogic>
{
    public Dictionary<string, Data_Asset> mAsset;
    public static Dictionary<string, Data_Config> stringConfig;

    private GameObject goArModel;
    private GameObject goTreasureBox;
    private GameObject goCoin;

    private float waitTime = 2.5f;
    /// <summary>
    /// While true, UpdateArScan ignores the target state; it is set when the box appears.
    /// </summary>
    private bool isMark;
    /// <summary>
    /// Armed after the key reply and after each failed or rejected location check; UpdateLocation
    /// clears it before sending, so only one request is in flight.
    /// </summary>
    private bool isSendLocation;
    /// <summary>
    /// Equals "play" only while the box idles and can be tapped; it is cleared while a prize
    /// request or the open animation runs.
    /// </summary>
    private string animName;

    private GameObject ui_lockpanel;
    private Button ui_exitpanel;
    private GameObject ui_hintpanel;
    private GameObject ui_arhintpanel;
    private GameObject ui_locationpanel;

    private int prizeId;
    private string prizeValue;

    public string locatError = "GPS定位失败，请打开定位";
    /// <summary>
    /// Starts equal to maxTime, so the first location request goes out on the first frame with a
    /// fix; later retries wait maxTime seconds.
    /// </summary>
    private float tempTime = 3f;
    public float maxTime = 3f;

    private bool isOpenGps;
    /// <summary>
    /// Lets ArFound show the box only once until ArLose or Complete resets it.
    /// </summary>
    private bool isFound = true;

    public MapNativeManager mMapNativeManager;

    /// <summary>
    /// Seconds spent waiting for a GPS fix; the wait gives up at 30.
    /// </summary>
    private float gpsTime;
    private int clickTreasureCount;

    /// <summary>
    /// Loads the asset and string tables from lobby config text, then builds the UI and the map
    /// component, which Start needs already set.
    /// </summary>
    protected override void DoInit()
    {
        mAsset = ReadTable.Read<Dictionary<string,Data_Asset>>(SingletonBehaviour<ResourceManager>.Instance.GetResource<TextAsset>(ResourceSource.lobby, "config/", "asset", false).text, 1);
        stringConfig = ReadTable.Read<Dictionary<string,Data_Config>>(SingletonBehaviour<ResourceManager>.Instance.GetResource<TextAsset>(ResourceSource.lobby, "config/", "string_config", false).text, 1);

        InitUI();
        InitMap();
    }

    /// <summary>
    /// Returns the first key the dictionary yields, or an empty string when it has no entries.
    /// </summary>
    private string GetAssetName()
    {
        foreach (string key in mAsset.Keys)
        {
            return key;
        }
        return string.Empty;
    }

    /// <summary>
    /// Picks the map implementation by platform; anything other than Android or iPhone gets the
    /// Windows one.
    /// </summary>
    private void InitMap()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            mMapNativeManager = gameObject.AddComponent<AndroidMapNativeManager>();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            mMapNativeManager = gameObject.AddComponent<IosMapNativeManager>();
        }
        else
        {
            mMapNativeManager = gameObject.AddComponent<WindowsMapNativeManager>();
        }
    }

    /// <summary>
    /// Each panel is registered with the UI manager and then hidden; the two panels with InitButton
    /// get their buttons wired before they are hidden.
    /// </summary>
    private void InitUI()
    {
        ui_lockpanel = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.lobby, "prefab/ui/", "lockpanel", false);
        SingletonBehaviour<UIManager>.Instance.AddUI(ui_lockpanel);
        ui_lockpanel.SetActive(false);

        ui_hintpanel = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.lobby, "prefab/ui/", "hintpanel", false);
        SingletonBehaviour<UIManager>.Instance.AddUI(ui_hintpanel);
        ui_hintpanel.SetActive(false);

        ui_arhintpanel = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.lobby, "prefab/ui/", "arhintpanel", false);
        SingletonBehaviour<UIManager>.Instance.AddUI(ui_arhintpanel);
        InstanceUI<ArHintPanel>.Instance.InitButton();
        ui_arhintpanel.SetActive(false);

        ui_locationpanel = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.lobby, "prefab/ui/", "locationpanel", false);
        SingletonBehaviour<UIManager>.Instance.AddUI(ui_locationpanel);
        InstanceUI<LocationPanel>.Instance.InitButton();
        ui_locationpanel.SetActive(false);

        ui_exitpanel = SingletonBehaviour<ResourceManager>.Instance.GetResource<Button>(ResourceSource.lobby, "prefab/ui/", "exitpanel", false);
        // The exit button leaves through GlobalManager.ExitPlug, while Exit in this class quits
        // through NativeManager.
        ui_exitpanel.onClick.AddListener(Close);
        SingletonBehaviour<UIManager>.Instance.AddUI(ui_exitpanel.gameObject, Anchor.Left_Top);
    }

    public void ShowLockPanel()
    {
        ui_lockpanel.SetActive(true);
    }

    private void Close()
    {
        SingletonBehaviour<GlobalManager>.Instance.ExitPlug();
    }

    /// <summary>
    /// Creates one EasyAR target per asset entry, each handled by LocalTargetEventHandler, whose
    /// static State UpdateArScan polls.
    /// </summary>
    private void InitAsset()
    {
        foreach (Data_Asset data in mAsset.Values)
        {
            EasyAR.EasyARTools.CreateTarget<LocalTargetEventHandler>(data.asset_target_name, data.asset_name, ResourceSource.lobby);
        }
    }

    /// <summary>
    /// Starts the chain: the reply to the key request opens GPS and arms both the location and the
    /// timeout flags.
    /// </summary>
    void Start()
    {
        InstanceBehaviour<GetPrizeLogic>.Instance.InitConfig();
        mMapNativeManager.OnInit();
        SendEasyARKey();
    }

    private void UpdateGps()
    {
        // gpsTime adds each frame's delta while waiting; once it reaches 30 seconds, the flag and
        // timer reset so the notice opens once, with Exit as its callback.
        if (isOpenGps)
        {
            gpsTime += Time.deltaTime;
            if (gpsTime >= 30)
            {
                isOpenGps = false;
                gpsTime = 0;

                SingletonUI<NoticePanel>.Instance.Open(locatError, Exit);
            }
        }
    }

    private void Exit()
    {
        SingletonBehaviour<NativeManager>.Instance.QuitPlug();
    }

    private void UpdateLocation()
    {
        // Any fix stops the GPS timeout, even though the location check may still have to run.
        if (mMapNativeManager.lo!=null)
        {
            isOpenGps = false;
            if (isSendLocation)
            {
                tempTime += Time.deltaTime;
                if (tempTime >= maxTime)
                {
                    // Cleared before sending so the request goes out once; the reply handlers
                    // re-arm it.
                    isSendLocation = false;
                    tempTime = 0;
                    SendPriroRexLocation();
                }
            }
        }
    }

    private void SendPriroRexLocation()
    {
        SingletonUI<LoadingPanel>.Instance.Open(string.Empty, 0f);
        // Sends the current fix with DES encryption; the reply comes back to one of the two
        // handlers below.
        SingletonBehaviour<MessageManager>.Instance.HttpSend("/ZHBSManage/wizarduration/hubeihurdle?longitude;latitude",
            PriroRexRequestOK, PriroRexRequestError, EncryType.DES, mMapNativeManager.lo.longitude, mMapNativeManager.lo.latitude);
    }

    private void PriroRexRequestOK(HttpRespondData endata)
    {
        SingletonUI<LoadingPanel>.Instance.Close();
        string data = SingletonBehaviour<EncryManager>.Instance.Decrypt(endata.respond, EncryType.DES);
        Debug.Log("PriroRexRequestOK data " + data);
        jsondata_result info = JsonUtility.FromJson<jsondata_result>(data);
        // Flag "1" means the location qualifies: show the AR hint for the first asset and create
        // the targets; otherwise show the location panel and retry after maxTime.
        if (info.flag=="1")
        {
            ui_arhintpanel.SetActive(true);
            InstanceUI<ArHintPanel>.Instance.Open(GetAssetName());

            InitAsset();
        }
        else
        {
            isSendLocation = true;
            ui_locationpanel.SetActive(true);
        }
    }

    private void PriroRexRequestError(HttpRespondData endata)
    {
        SingletonUI<LoadingPanel>.Instance.Close();
        // Re-arms the retry without showing any panel; the next attempt waits maxTime seconds.
        isSendLocation = true;
    }

    private void SendEasyARKey()
    {
        SingletonUI<LoadingPanel>.Instance.Open("初始识别中...", 1.0f);
        // Sends the app bundle id; the result field of the decrypted reply is the key handed to
        // EasyAR.
        SingletonBehaviour<MessageManager>.Instance.HttpSend("/ZHBSManage/plugout/appInitialization?appId", RequestOK, RequestError, EncryType.DES,GlobalData.gNativeInfo.bundleid);
    }

    private void RequestOK(HttpRespondData endata)
    {
        SingletonUI<LoadingPanel>.Instance.Close();
        string data = SingletonBehaviour<EncryManager>.Instance.Decrypt(endata.respond, EncryType.DES);
        Debug.Log("data " + data);
        jsondata_easyar_key info = JsonUtility.FromJson<jsondata_easyar_key>(data);
        // GPS opens only here; RequestError only closes the loading panel, so without a successful
        // reply GPS never opens.
        EasyAR.EasyARTools.CreateAR(info.result);

        SingletonUI<LoadingPanel>.Instance.Open("定位中...", 0.5f);
        mMapNativeManager.OpenGPS();
        isOpenGps = true;
        isSendLocation = true;
    }

    private void RequestError(HttpRespondData data)
    {
        SingletonUI<LoadingPanel>.Instance.Close();
        
    }

    private void OnDestroy()
    {
        // Checks that the manager still exists, since it may already be gone at shutdown; the exit
        // panel is removed by name because only its Button was kept.
        if (SingletonBehaviour<UIManager>.Instance)
        {
            SingletonBehaviour<UIManager>.Instance.DeleteUI(ui_lockpanel);
            SingletonBehaviour<UIManager>.Instance.DeleteUI("exitpanel");
            SingletonBehaviour<UIManager>.Instance.DeleteUI(ui_hintpanel);

            SingletonBehaviour<UIManager>.Instance.DeleteUI(ui_locationpanel);
            SingletonBehaviour<UIManager>.Instance.DeleteUI(ui_arhintpanel);

            mMapNativeManager.StopGPS();
        }
    }

    private void ArFound()
    {
        if (isFound)
        {
            isFound = false;
            ShowTreasureBox();
        }
    }

    private IEnumerator ShowAR()
    {
        yield return new WaitForSeconds(waitTime);
        isMark = true;
    }

    /// <summary>
    /// Resets the shared target state to None so the lock panel reopens on the next frame, and
    /// destroys any box.
    /// </summary>
    private void ArLose()
    {
        Debug.Log("ArLose");
        LocalTargetEventHandler.State = ARTargetState.None;
        isFound = true;
        if (goTreasureBox != null)
        {
            Destroy(goTreasureBox);
        }
    }

    void Update()
    {
        UpdateArScan();
        UpdateLocation();
        UpdateGps();

        // A tap counts only when the ray's first hit carries the box's name and the idle animation
        // is playing; disabling the collider and clearing animName block repeat taps until the
        // reply arrives.
        if (Input.GetMouseButtonDown(0))
        {
            if (goTreasureBox!=null)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit display_hit = new RaycastHit();
                if (Physics.Raycast(ray, out display_hit))
                {
                    if (display_hit.collider.name.Equals(goTreasureBox.name))
                    {
                        Debug.Log("animName" + animName);
                        if (animName == "play")
                        {
                            ui_hintpanel.SetActive(false);
                            goTreasureBox.GetComponent<BoxCollider>().enabled = false;
                            animName = string.Empty;
                            SendGetAward();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Found closes the lock panel and shows the box once; None opens the lock panel if it is not
    /// already open. Because isMark is set when the box appears, Lost is not handled again until
    /// Complete clears it.
    /// </summary>
    private void UpdateArScan()
    {
        if (isMark)
        {
            return;
        }
        switch (LocalTargetEventHandler.State)
        {
            case ARTargetState.Found:
                InstanceUI<ArLockPanel>.Instance.Close();
                ArFound();
                break;
            case ARTargetState.Lost:
                ArLose();
                break;
            case ARTargetState.None:
                if (InstanceUI<ArLockPanel>.Instance != null)
                {
                    if (!InstanceUI<ArLockPanel>.Instance._Open)
                        InstanceUI<ArLockPanel>.Instance.Open();
                }
                break;
        }
    }

    /// <summary>
    /// 显示宝箱
    /// </summary>
    public void ShowTreasureBox()
    {
        isMark = true;
        goTreasureBox = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.lobby, "prefab/model/", "treasurebox", false);
        // The box starts 400 units up in local space and falls to -0.6 over one second, then
        // DropBoxComplete runs.
        goTreasureBox.transform.localPosition = new Vector3(goTreasureBox.transform.localPosition.x, 400, goTreasureBox.transform.localPosition.z);
        goTreasureBox.SetActive(true);
        for (int i = 0; i < goTreasureBox.transform.childCount; i++)
        {
            goTreasureBox.transform.GetChild(i).gameObject.SetActive(true);
        }
        SingletonBehaviour<SoundManager>.Instance.PlaySound(ResourceSource.lobby, "show");
        goTreasureBox.transform.DOLocalMoveY(-0.6f, 1.0f,false).OnComplete(DropBoxComplete);
    }

    private void DropBoxComplete()
    {
        SingletonBehaviour<SoundManager>.Instance.PlaySound(ResourceSource.lobby, "dropdown");
        goTreasureBox.GetComponent<Animation>().Play("down");
        StartCoroutine(PlayAni());
    }

    private IEnumerator PlayAni()
    {
        // After 1.4 seconds for the "down" animation, the idle "play" loop starts and taps are
        // accepted.
        yield return new WaitForSeconds(1.4f);
        goTreasureBox.GetComponent<Animation>().Play("play");
        animName = "play";
        ui_hintpanel.SetActive(true);
    }

    private void ShowAward()
    {
        SingletonBehaviour<SoundManager>.Instance.PlaySound(ResourceSource.lobby, "open");
        // StopAll cuts off the idle loop so the open animation plays alone.
        goTreasureBox.GetComponent<Animation>().Play("open", PlayMode.StopAll);
        StartCoroutine(PlayCoin());
    }

    /// <summary>
    /// Timeline after opening: the coin appears at 0.6 s, and at 1.6 s the coin and box are
    /// destroyed and the award UI opens with Exit as its callback.
    /// </summary>
    private IEnumerator PlayCoin()
    {
        animName = string.Empty;
        yield return new WaitForSeconds(0.6f);
        SingletonBehaviour<SoundManager>.Instance.PlaySound(ResourceSource.lobby, "gold");
        goCoin = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.lobby, "prefab/model/", "gold", false);
        StartCoroutine(ShowAwardUI());
    }

    private IEnumerator ShowAwardUI()
    {
        yield return new WaitForSeconds(1f);
        if (goCoin != null)
        {
            Destroy(goCoin);
        }
        if (goTreasureBox != null)
        {
            Destroy(goTreasureBox);
        }
        InstanceBehaviour<GetPrizeLogic>.Instance.OpenAward(ResourceSource.lobby, prizeId, prizeValue, Exit);
    }

    /// <summary>
    /// Resets the flags so scanning and a new box can happen again, and removes the prize UI.
    /// </summary>
    private void Complete()
    {
        isMark = false;
        isFound = true;
        InstanceBehaviour<GetPrizeLogic>.Instance.DeletePrizeUI();
    }

    private void SendGetAward()
    {
        SingletonUI<LoadingPanel>.Instance.Open(string.Empty, 0.5f);
        SingletonBehaviour<MessageManager>.Instance.HttpSend("/ZHBSManage/util/hubeiyidong?customerId",Msg_GetAwardOK, Msg_GetAwardFailed, EncryType.DES, GlobalMsgData.plug_data.result.customerId);
    }

    private void Msg_GetAwardOK(HttpRespondData endata)
    {
        SingletonUI<LoadingPanel>.Instance.Close();
        string data = SingletonBehaviour<EncryManager>.Instance.Decrypt(endata.respond, EncryType.DES);
        Debug.Log("data " + data);
        jsondata_award info = JsonUtility.FromJson<jsondata_award>(data);
        // Any other flag re-enables the collider and sets animName back to "play" so the user can
        // tap the box again.
        if (info.flag=="1")
        {
            prizeId = info.result.prizeId;
            prizeValue = info.result.prizeValue.ToString();
            ShowAward();
        }
        else
        {
            goTreasureBox.GetComponent<BoxCollider>().enabled = true;
            animName = "play";
        }
    }

    private void Msg_GetAwardFailed(HttpRespondData data)
    {
        SingletonUI<LoadingPanel>.Instance.Close();
        // Same re-arm as a refused prize, plus a notice whose button just closes it.
        goTreasureBox.GetComponent<BoxCollider>().enabled = true;
        animName = "play";
        SingletonUI<NoticePanel>.Instance.Open("获取奖励失败", SingletonUI<NoticePanel>.Instance.Close);
    }
}
