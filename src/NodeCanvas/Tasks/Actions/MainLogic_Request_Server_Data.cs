/*
 * Fetches the plug's server data. It first uploads any locally stored operation records, since the
 * server request waits until the records are sent or none remain. The response is decoded in two
 * stages: RSA gives the user id and the DES key, and that key then decrypts the plug data. The
 * lobby ids come from that data, and the graph continues only if the server version equals the
 * client's plug version. Each network failure offers a retry or exit.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;
	[Category("框架逻辑")]
	[Name("读取服务器数据")]
	public class MainLogic_Request_Server_Data : ActionTask
	{

		protected override void OnExecute()
		{
			SingletonUI<LoadingPanel>.Instance.Open("获取服务器数据...", 1.0f);

			SendLocalOpcodeRecord();

		}
		//发送本地操作记录
		private void SendLocalOpcodeRecord()
		{
			// With no stored records, it initialises the opcodes and goes straight to the server
			// request.
			if(SingletonBehaviour<OpcodeManager>.Instance.HasOpcodeRecord())
			{
				SingletonBehaviour<OpcodeManager>.Instance.SendOperate(SendLocalOpcodeRecord_OK, SendLocalOpcodeRecord_Fail);
			}else
			{
				SingletonBehaviour<OpcodeManager>.Instance.OnInitOpcodes();
				Request_Server();
			}
		}
		private void SendLocalOpcodeRecord_OK(WWW www)
		{
			// The stored records are cleared only after the server has accepted them, so a failed
			// send keeps them for the retry.
			SingletonBehaviour<OpcodeManager>.Instance.ClearPlayerPrefRecord();
			SingletonBehaviour<OpcodeManager>.Instance.OnInitOpcodes();
			SingletonBehaviour<PlugStateManager>.Instance.OnInit();
			Request_Server();
		}
		private void SendLocalOpcodeRecord_Fail(WWW www)
		{
			SingletonUI<NoticePanel>.Instance.Open("网络异常,发送记录失败\n请检查网络,重试!", SendLocalOpcodeRecord, SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
		}
		//请求服务器
		private void Request_Server()
		{
			// The values follow the order of the names in the query template, ending with the
			// ReqActConf opcode.
			SingletonBehaviour<MessageManager>.Instance.HttpSend("/PELVORIXManage/activityConfiguration/activityToConfigure?orgId;customerId;customerLongitude;customerLatitude;accountType;vip;token;sign;timen;opCode",Server_Respond_OK,Server_Respond_Fail, EncryType.SimpleRSA,
				GlobalData.gNativeInfo.orgID,GlobalData.gNativeInfo.phoneNum,GlobalData.gNativeInfo.customerLongitude,GlobalData.gNativeInfo.customerLatitude,GlobalData.gNativeInfo.isScCmcc,
				GlobalData.gNativeInfo.vip,GlobalData.gNativeInfo.token,GlobalData.gNativeInfo.sign,GlobalData.gNativeInfo.timeStamp, (int)EOperateOpcode.ReqActConf);
		}
		private void Server_Respond_OK(HttpRespondData data)
		{

			jsondata_server_data ServerData = JsonUtility.FromJson<jsondata_server_data>(data.respond);
			Debug.Log("data"+ServerData);
			// preData decrypts with RSA to give the user id and the DES key for the rest of the
			// response.
			jsondata_des des = JsonUtility.FromJson<jsondata_des>(SingletonBehaviour<EncryManager>.Instance.Decrypt(ServerData.preData, EncryType.RSA));
			GlobalData.gNativeInfo.userID = des.secId;
			// A user id of 0 is logged as an error, but processing continues.
			if(des.secId == 0)
			{
				Debug.LogError("服务器用户ID返回0");
			}
			// This must come before the lastData decryption below, which uses the key set here.
			SingletonBehaviour<EncryManager>.Instance.SetDesKey(des.secKey);

			GlobalMsgData.plug_data = JsonUtility.FromJson<jsondata_plug_data>(
				SingletonBehaviour<EncryManager>.Instance.Decrypt(ServerData.lastData, EncryType.DES));
			GlobalData.gPlug_Runtime_Conf.select_lobby_id = GlobalMsgData.plug_data.result.gameSourceName;
			GlobalData.gPlug_Runtime_Conf.select_lobby_mould_id = GlobalMsgData.plug_data.result.mouldName;

			// A version mismatch shows a notice whose only action exits the plug.
			if(GlobalMsgData.plug_data.result.server_version == GameConfig.gPlug_Conf.plug_version)
			{
				SendEvent("EnterPlug");
			}
			else
			{
				SingletonUI<NoticePanel>.Instance.Open("客户端服务器版本不一致!",SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
			}
		}
		private void Server_Respond_Fail(HttpRespondData data)
		{
			// Retry resends the server request; stored records are not sent again.
			SingletonUI<NoticePanel>.Instance.Open("网络异常,请检查网络,重试!",Request_Server,SingletonBehaviour<GlobalManager>.Instance.ExitPlug); 
		}
	}

}
