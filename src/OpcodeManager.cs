/*
 * Records the user's operation codes, with timestamps, for the current session and reports them to
 * the server as JSON. OnInitOpcodes starts a record with the open-menu code, and RecordOperate
 * appends entries. SendOperate appends the closing codes, posts the record, and releases the plug
 * on either outcome. The record is saved in PlayerPrefs under OperateCode when focus is lost or a
 * send fails; the two-argument SendOperate posts that saved copy.
 */
using UnityEngine;

public class OpcodeManager : SingletonBehaviour<OpcodeManager>
{
    jsondata_opcode opcode_data;

    public void OnInitOpcodes() {
        opcode_data = new jsondata_opcode();
        opcode_data.time = GameHelper.GetSysTime("yyyy-MM-dd HH:mm:ss");
        RecordOperate((int)OperateCode.Plug_OpenMenu);
    }

    public void SendOperate() {
        string info = GetOpcodeRecord();
        // An empty record skips the request but still runs the success path, so the plug is
        // released either way.
        if (!info.Equals(string.Empty)) {
            Debug.LogError("opcodes:" + info);
            MessageManager.Instance.SendMsg("/ZHBSManage/plugout/saveUserOperate?orgId;customerId;customerLongitude;customerLatitude;opCode",
                                SendOperate_OK,SendOperate_Fail,
                                GlobalData.gNativeInfo.orgID,GlobalData.gNativeInfo.phoneNum,GlobalData.gNativeInfo.customerLongitude,GlobalData.gNativeInfo.customerLatitude,
                                info);
        }else { 
            SendOperate_OK(null);
        }
    }

    public void SendOperate(System.Action<WWW> ok,System.Action<WWW>fail) {
        Debug.LogError("opcodes:" + GetPlayerPrefRecord());
        MessageManager.Instance.SendMsg("/ZHBSManage/plugout/saveUserOperate?orgId;customerId;customerLongitude;customerLatitude;opCode",
            ok , fail,
            GlobalData.gNativeInfo.orgID, GlobalData.gNativeInfo.phoneNum, GlobalData.gNativeInfo.customerLongitude, GlobalData.gNativeInfo.customerLatitude,
            GetPlayerPrefRecord());
    }

    public void RecordOperate(int operate) {
        jsondata_opcode_info info = new jsondata_opcode_info();
        info.opcode = operate;
        // Stored as whole seconds since startup with the fraction truncated, so 12.9 becomes 12.
        info.optime = (int)Time.realtimeSinceStartup;
        // Requires OnInitOpcodes to have run first, because opcode_data is null until then.
        opcode_data.opcode_infos.Add(info);
    }

    public void OnFocusRecord(bool focus) {
        if (opcode_data == null || opcode_data.opcode_infos.Count == 0) return;

        if (focus)
        {
            OnAwakeUpDoRecord();
        }
        else {
            OnPauseDoRecord();
        }
    }

    public void ClearOpcodeRecord() {
        opcode_data = null;
        ClearPlayerPrefRecord();
    }

    public void ClearPlayerPrefRecord()
    {
        if (HasOpcodeRecord())
            PlayerPrefs.DeleteKey("OperateCode");
    }

    public bool HasOpcodeRecord()
    {
        return PlayerPrefs.HasKey("OperateCode");
    }

    void OnPauseDoRecord() {

        string info = GetOpcodeRecord();
        if (!info.Equals(string.Empty))
        {
            // GetOpcodeRecord has just appended the closing codes, so the saved JSON reads as a
            // completed session.
            PlayerPrefs.SetString("OperateCode", JsonUtility.ToJson(opcode_data));
        }
    }

    void OnAwakeUpDoRecord() {
        if (PlugStateManager.Instance.IsInGame()) {
            // Undoes the closing entries that GetOpcodeRecord appended on pause: first the scene
            // flag when in game, then the close-menu code.
            opcode_data.opcode_infos.RemoveAt(opcode_data.opcode_infos.Count - 1);
        }
        opcode_data.opcode_infos.RemoveAt(opcode_data.opcode_infos.Count - 1);
    }

    string GetOpcodeRecord() {
        if (opcode_data == null || opcode_data.opcode_infos.Count == 0) return string.Empty;
        if (PlugStateManager.Instance.IsInGame()) {
            // The selected activity index scales by 100; for example, index 2 adds 200 to the sum
            // of the scene-flag and undefined codes.
            RecordOperate( (int)OperateCode.Plug_SceneFlag + ConstLobbyData.gSelectActivityIndex * 100 + (int)OperateCode.Plug_UnDefined );
        }
        RecordOperate((int)OperateCode.Plug_CloseMenu);
        return JsonUtility.ToJson(opcode_data);
    }

    string GetPlayerPrefRecord()
    {
        if (HasOpcodeRecord() == false) return string.Empty;
        return PlayerPrefs.GetString("OperateCode");
    }

    void SendOperate_OK(WWW www) {
        GlobalManager.Instance.OnPlugRelease();
        ClearOpcodeRecord();
    }

    void SendOperate_Fail(WWW www) {
        // Keeps the record, closing codes included, so the PlayerPrefs overload can send it later.
        PlayerPrefs.SetString("OperateCode", JsonUtility.ToJson(opcode_data));
        GlobalManager.Instance.OnPlugRelease();
    }
}
