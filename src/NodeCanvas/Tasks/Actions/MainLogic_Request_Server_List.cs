/*
 * Gets the server address when the plug configuration asks for it. It sends the package version
 * and, on a reply whose flag is 1, stores the result as cServerAddress before sending EnterPlug.
 * Any other flag, or a failed request, shows a retry or exit notice.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;

	[Category("框架逻辑")]
	[Name("获取服务器列表")]
	public class MainLogic_Request_Server_List : ActionTask
	{

		/// <summary>
		/// Shape of the JSON reply; result holds the server address when flag is 1.
		/// </summary>
		[System.Serializable]
		public class json_server_list
		{
			//请求结果
			public string result;
			//		"success"
			public string msg;
			//		1
			public int flag;
		}

		protected override void OnExecute()
		{

			SingletonUI<LoadingPanel>.Instance.Open("获取服务器列表...", 1.0f);

			// When no list is needed, cServerAddress is left unchanged.
			if(GameConfig.gPlug_Conf.need_request_serverlist)
			{
				RequestServer();
			}else
			{
				SendEvent("EnterPlug");
			}

		}

		private void RequestServer()
		{
			// The package version is appended as the version query value.
			string path = "http://203.0.113.10:6218//PELVORIXManage/api/getApiVersion?version=" + GameConfig.gPlug_Conf.package_version.ToString();
			SingletonBehaviour<MessageManager>.Instance.SendMsg(path, RequestOK, RequestError);
		}

		private void RequestOK(WWW www)
		{
			json_server_list json_List = JsonUtility.FromJson<json_server_list>(www.text);
			if(json_List.flag == 1)
			{
				GameConfig.cServerAddress = json_List.result;
				SendEvent("EnterPlug");
			}
			else
			{
				// A reply that arrives but has a flag other than 1 is handled like a network
				// failure.
				RequestError(www);
			}
		}

		private void RequestError(WWW www)
		{
			SingletonUI<NoticePanel>.Instance.Open("网络异常,请检查网络,重试!", RequestServer, SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
		}
	}

}
