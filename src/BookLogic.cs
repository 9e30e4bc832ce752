/*
 * Drives the lobby book scene. On start it adds the lobby UI panels and requests activity times,
 * then creates one icon per activity and counts each icon's time down once a second. Each frame it
 * reads a click or tap and raycasts it; hitting an icon records the selection, turns the camera
 * toward it and zooms in until the info panel opens. The panel's back callback turns and zooms the
 * camera out again, and its start callback asks the server whether the game may be entered.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;
using System;
using System.Collections;

public class BookLogic : InstanceBehaviour<BookLogic>
{
    public SkinnedMeshRenderer mActivityDesc;
    public List<GameObject> mHuoDongs = new List<GameObject>();
    public Animator mAnimator;
    /// <summary>
    /// Field-of-view limits in degrees: zooming in stops at the minimum, and zooming back out stops
    /// at the maximum.
    /// </summary>
    public int maxFieldOfView = 60;
    public int minFieldOfView = 30;
    /// <summary>
    /// Degrees of field of view changed per second while zooming; at 30, a zoom from 60 down to 30
    /// takes about one second.
    /// </summary>
    public float timeSpeed = 30f;

    /// <summary>
    /// Seconds taken by the camera look-at tween and by the rotate-back tween.
    /// </summary>
    public float aniTime = 0.5f;

    private Vector3 baseCameraRotate;
    private BookState bookState;

    /// <summary>
    /// Remaining time for each activity, matched to mHuoDongs by index and lowered by one each
    /// second; being static, it is shared across instances and refilled on each successful request.
    /// </summary>
    public static List<long> listTime = new List<long>();
    void Start()
    {
        InstanceBehaviour<GetPrizeLogic>.Instance.InitConfig();
        // 活动相关
        baseCameraRotate = Camera.main.transform.localRotation.eulerAngles;
        Debug.Log("baseCameraRotate" + baseCameraRotate);
        {
            // 右上
            // 退出按钮
            Button b0 = SingletonBehaviour<ResourceManager>.Instance.GetResource<Button>(ResourceSource.lobby,"prefab/ui/","lobbyexitpanel",false);
            b0.onClick.AddListener(Close);
            SingletonBehaviour<UIManager>.Instance.AddUI(b0.gameObject, Anchor.Right_Top, 0);

            // 左上
            GameObject g0 = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.lobby, "prefab/ui/", "buttonpanel", false);
            SingletonBehaviour<UIManager>.Instance.AddUI(g0, Anchor.Left_Top, 0);

            // 左上 帐号 金币相关
            GameObject g1 = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.lobby, "prefab/ui/", "lobbyinfopanel", false);
            SingletonBehaviour<UIManager>.Instance.AddUI(g1, Anchor.Left_Top, 0);
            
            // 左下 
            GameObject g2 = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.lobby, "prefab/ui/", "activityinfopanel", false);
            SingletonBehaviour<UIManager>.Instance.AddUI(g2, Anchor.Left_Bottom, 0);
            // The info panel starts hidden and opens only after a selection zoom finishes.
            InstanceUI<ActivityInfoPanel>.Instance.Close();
            SendActivityTime();
        }
    }

    private void SendActivityTime()
    {
        // The loading panel stays up until one of the two callbacks closes it.
        SingletonUI<LoadingPanel>.Instance.Open(string.Empty, 0f);
        SingletonBehaviour<MessageManager>.Instance.HttpSend(MsgUrl.MSG_GetActivityTime,RequestOK,RequestError,EncryType.DES,GlobalData.gNativeInfo.phoneNum);
    }

    /// <summary>
    /// Decrypts the reply and refills listTime in server order before creating the icons, so
    /// ShowHuoDong and the countdown can match times to icons by index. RequestError only closes
    /// the loading panel, so a failed request leaves the book without icons.
    /// </summary>
    private void RequestOK(HttpRespondData endata)
    {
        SingletonUI<LoadingPanel>.Instance.Close();
        string data = SingletonBehaviour<EncryManager>.Instance.Decrypt(endata.respond,EncryType.DES);
        jsondata_getActivityTime jsondata = JsonUtility.FromJson<jsondata_getActivityTime>(data);
        listTime.Clear();
        for (int i = 0; i < jsondata.result.Count; i++)
        {
            listTime.Add(jsondata.result[i].timeDisplay);
        }
        CreateHuoDong();
        StartCoroutine(UpdateActivityTimeDisplay());
    }

    private void RequestError(HttpRespondData data)
    {
        SingletonUI<LoadingPanel>.Instance.Close();
    }

    void OnDestroy()
    {
        // Comparing the manager with true uses Unity's bool conversion, so the four panels added
        // in Start are removed only while the manager still exists.
        if (SingletonBehaviour<UIManager>.Instance == true)
        {
            SingletonBehaviour<UIManager>.Instance.DeleteUI("lobbyexitpanel");
            SingletonBehaviour<UIManager>.Instance.DeleteUI("lobbyinfopanel");
            SingletonBehaviour<UIManager>.Instance.DeleteUI("activityinfopanel");
            SingletonBehaviour<UIManager>.Instance.DeleteUI("buttonpanel");
        }
    }

    /// <summary>
    /// Does nothing when the plugin data is null. Otherwise each activity is looked up in
    /// gActivityConfig by its id, and its icon prefab is parented to the slot numbered position_id,
    /// with the local transform reset and the icon hidden. An icon's index in mHuoDongs equals its
    /// activity's index in the plugin list, and Click relies on this.
    /// </summary>
    public void CreateHuoDong()
    {
        if(GlobalMsgData.plug_data == null)
        {
            return;
        }
        for(int i = 0; i < GlobalMsgData.plug_data.result.Activity.Count; i++)
        {
            Data_Activity activity_data = ConstLobbyData.gActivityConfig[GlobalMsgData.plug_data.result.Activity[i].activityId];
            GameObject huodong_pre = SingletonBehaviour<ResourceManager>.Instance.GetResource<GameObject>(ResourceSource.lobby,"prefab/",activity_data.icon_name,false);
            huodong_pre.transform.SetParent(InstanceBehaviour<HuoDongPositions>.Instance.mPositions[activity_data.position_id]);
            huodong_pre.transform.localPosition = Vector3.zero;
            huodong_pre.transform.localRotation = Quaternion.identity;
            huodong_pre.transform.localScale = Vector3.one;
            huodong_pre.SetActive(false);
            mHuoDongs.Add(huodong_pre);
        }
    }

    /// <summary>
    /// Icons that have no time entry are shown, while those whose time has reached zero stay
    /// hidden. For example, with listTime {5, 0} and three icons, ShowHuoDong(true) shows icons 0
    /// and 2 and hides icon 1.
    /// </summary>
    public void ShowHuoDong(bool show)
    {
        for(int i = 0; i < mHuoDongs.Count; i++)
        {
            mHuoDongs[i].SetActive(show && (i >= listTime.Count || listTime[i] > 0));
        }
    }

    protected override void DoUpdate(float delta)
    {
        ListenerClick();
        UpdateBookState();
    }

    /// <summary>
    /// Each pass lowers every time by one and hides icons that have reached zero. The loop ends
    /// once no time is above zero, so it stops after its first pass if the list is empty or every
    /// time starts at zero or below.
    /// </summary>
    public IEnumerator UpdateActivityTimeDisplay()
    {
        while(true)
        {
            for (int i = 0; i < listTime.Count; i++)
            {
                listTime[i] = listTime[i] - 1;
                if (listTime[i] <= 0 && i < mHuoDongs.Count)
                {
                    mHuoDongs[i].SetActive(false);
                }
            }
            if (CheckTimeOver())
            {
                yield break;
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
        }
    }

    /// <summary>
    /// Returns true when no entry is positive, which includes an empty list.
    /// </summary>
    private bool CheckTimeOver()
    {
        for (int i = 0; i < listTime.Count; i++)
        {
            if (listTime[i] > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// In the editors and the Windows player, a left click is used and the method returns, so touch
    /// is not also read in that frame. Otherwise only the Began phase of the first touch counts.
    /// Presses over UI are ignored, so panel buttons do not also pick icons.
    /// </summary>
    private void ListenerClick()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if(Input.GetMouseButtonDown(0))
            {
                if(EventSystem.current.IsPointerOverGameObject() == false)
                {
                    Click(Input.mousePosition);
                }
                return;
            }
        }
        if(Input.touchCount > 0)
        {
            Touch tc = Input.GetTouch(0);
            if (tc.phase == TouchPhase.Began)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) == false)
                {
                    Click(Input.GetTouch(0).position);
                }
            }
        } 
    }

    /// <summary>
    /// Only a hit whose own GameObject is one of the icons selects it. A hit on a child collider
    /// matches nothing, and a hit on the object named strat is ignored.
    /// </summary>
    private void Click(Vector3 pos)
    {
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(ray, out hit) == false)
        {
            return;
        }

        if(hit.transform.name.Equals("strat"))
        {
            return;
        }
        GameObject click_obj = GetHuoDongIcon(hit.transform);
        if(click_obj != null)
        {
            int index = mHuoDongs.IndexOf(click_obj);
            ConstLobbyData.gSelectActivityIndex = index;
            // Logs the operation base code plus the index times 100 plus 1; for example, index 2
            // gives base plus 201. Msg_EnterGame uses the same scheme with 6.
            SingletonBehaviour<OpcodeManager>.Instance.RecordOperate((int)OperateCode.Plug_SceneFlag + ConstLobbyData.gSelectActivityIndex * 100 + 1);
            // Works only because icon order matches the order of the activity list.
            ConstLobbyData.gSelectActivity = GlobalMsgData.plug_data.result.Activity[index];
            Debug.Log("select_activity_index" + index);
            Camera.main.transform.DOLookAt(click_obj.transform.position, aniTime, AxisConstraint.None, null);
            // The zoom-in starts on the next update, and UpdateBookState opens the info panel when
            // it finishes.
            bookState = BookState.Select;
        }
    }

    /// <summary>
    /// Moves the field of view by timeSpeed degrees per second and clamps it at the limit. At the
    /// minimum, Select opens the info panel with the activity's description and stops; Back stops
    /// at the maximum.
    /// </summary>
    private void UpdateBookState()
    {
        if (bookState == BookState.Select)
        {
            Camera.main.fieldOfView = Camera.main.fieldOfView - Time.deltaTime * timeSpeed;
            if (Camera.main.fieldOfView <= minFieldOfView)
            {
                Camera.main.fieldOfView = minFieldOfView;
                InstanceUI<ActivityInfoPanel>.Instance.Open(Msg_EnterGame,Back, ConstLobbyData.gActivityConfig[ConstLobbyData.gSelectActivity.activityId].activity_desc);
                bookState = BookState.None;
            }
        }
        if (bookState == BookState.Back)
        {
            Camera.main.fieldOfView = Camera.main.fieldOfView + Time.deltaTime * timeSpeed;
            if (Camera.main.fieldOfView >= maxFieldOfView)
            {
                Camera.main.fieldOfView = maxFieldOfView;
                bookState = BookState.None;
            }
        }
    }
    /// <summary>
    /// Runs from the info panel's back button after the panel has closed itself; the rotation tween
    /// runs alongside the zoom-out.
    /// </summary>
    void Back()
    {
        Camera.main.transform.DOLocalRotate(baseCameraRotate, aniTime);
        bookState = BookState.Back;
    }

    /// <summary>
    /// Returns the hit object when it is itself in mHuoDongs, and null otherwise.
    /// </summary>
    GameObject GetHuoDongIcon(Transform trans)
    {
        GameObject click_obj = trans.gameObject;
        return mHuoDongs.Find(x => x == click_obj);
    }

    /// <summary>
    /// Static, so the notice panel's retry can call it again. It shows the loading panel, logs
    /// operation suffix 6 and asks the server whether the selected activity may start.
    /// </summary>
    public static void Msg_EnterGame()
    {
        SingletonUI<LoadingPanel>.Instance.Open(string.Empty, 1f);
        SingletonBehaviour<OpcodeManager>.Instance.RecordOperate((int)OperateCode.Plug_SceneFlag + ConstLobbyData.gSelectActivityIndex * 100 + 6);
        SingletonBehaviour<MessageManager>.Instance.HttpSend(MsgUrl.MSG_EnterGame, EnterGameOK, EnterGameError, EncryType.DES, GlobalData.gNativeInfo.phoneNum, GlobalData.gNativeInfo.orgID, 0);
    }

    /// <summary>
    /// A flag of 1 stores the activity's mould name and sends the EnterGame event, leaving the
    /// loading panel up. Any other flag closes the loading panel and shows a notice that the
    /// activity does not exist.
    /// </summary>
    static void EnterGameOK(HttpRespondData respond)
    {
        string data = SingletonBehaviour<EncryManager>.Instance.Decrypt(respond.respond, EncryType.DES);
		Debug.LogError("data" + data);
		jsondata_entergame jsondata = JsonUtility.FromJson<jsondata_entergame>(data);
        if (jsondata.flag == 1)
        {
            GlobalData.gPlug_Runtime_Conf.select_game_mould_id = ConstLobbyData.gSelectActivity.mouldName;
            SingletonBehaviour<LogicManager>.Instance.SentEvent("EnterGame");
        }
        else
        {
            SingletonUI<LoadingPanel>.Instance.Close();
            SingletonUI<NoticePanel>.Instance.Open("活动不存在!", null);
        }
    }

    /// <summary>
    /// The network-error notice offers a retry through Msg_EnterGame or an exit from the plugin.
    /// </summary>
    static void EnterGameError(HttpRespondData data)
    {
        SingletonUI<LoadingPanel>.Instance.Close();
        SingletonUI<NoticePanel>.Instance.Open("网络异常,请检查网络,重试!",Msg_EnterGame, SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
    }

    /// <summary>
    /// Bound to the exit button added in Start.
    /// </summary>
    public void Close()
    {
        SingletonBehaviour<GlobalManager>.Instance.ExitPlug();
    }
}
