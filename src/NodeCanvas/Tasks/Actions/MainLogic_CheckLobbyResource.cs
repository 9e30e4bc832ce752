/*
 * Decides whether the selected lobby's asset bundles must be downloaded, then routes the graph
 * with an event. When bundles are downloaded, it fetches the remote config.txt and reads it and
 * the locally cached copy into Data_Bundle maps keyed by bundle name. Each remote entry that is
 * missing locally, or whose bundle_md5 differs, is queued for download. The queue and the raw
 * remote bytes are kept in static fields that MainLogic_UpdateLobbyResource reads, so this task
 * has to run before that one.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;
	using System.Collections.Generic;
	[Category("框架逻辑")]
	[Name("检测大厅资源是否更新")]
	public class MainLogic_CheckLobbyResource : ActionTask
	{

		protected override void OnExecute()
		{
			// The panel opened here stays up through the network round trip and is closed in
			// OnStop.
			SingletonUI<LoadingPanel>.Instance.Open("检测大厅资源...", 1.0f);

			// When bundles are not downloaded, no comparison is needed and the graph goes straight
			// to loading.
			if (ResourcesHelper.IsDownloadBundle())
				NetGetResourceConfig();
			else
				SendEvent("LoadLobbyResource");

		}
		protected override void OnStop()
		{
			SingletonUI<LoadingPanel>.Instance.Close();
		}

		private void NetGetResourceConfig()
		{
			string path = ResourcesHelper.GetResourcePath(ResourceSource.lobby, GlobalData.gPlug_Runtime_Conf.select_lobby_id,
				GlobalData.gPlug_Runtime_Conf.select_lobby_mould_id, "config.txt", ResourceLocation.Net_Bundle);

			SingletonBehaviour<MessageManager>.Instance.SendMsg(path, NetResourceConfig_OK, NetResourceConfig_Fail);

		}
		private void NetResourceConfig_OK(WWW www)
		{
			// Cleared first so that a retry or a second run does not add to the previous run's
			// queue.
			gDownLobbyResourceList.Clear();
			Dictionary<string, Data_Bundle> net_data = ReadTable.Read<Dictionary<string, Data_Bundle>>(www.text);

			string path = ResourcesHelper.GetResourcePath(ResourceSource.lobby, GlobalData.gPlug_Runtime_Conf.select_lobby_id,
				GlobalData.gPlug_Runtime_Conf.select_lobby_mould_id, "config.txt", ResourceLocation.Local_Bundle_Cache);

			string local_config_txt = FileTable.ReadFile(path);
			Dictionary<string, Data_Bundle> local_data = ReadTable.Read<Dictionary<string, Data_Bundle>>(local_config_txt);
			// Example: remote {a: md5 1, b: md5 2} against local {a: md5 1, b: md5 9} queues only
			// b. Keys that exist only locally are ignored.
			foreach (var _key in net_data.Keys)
			{
				if (!local_data.ContainsKey(_key))
				{
					gDownLobbyResourceList.Add(net_data[_key]);
				}
				else
				{
					if (!net_data[_key].bundle_md5.Equals(local_data[_key].bundle_md5))
					{
						gDownLobbyResourceList.Add(net_data[_key]);
					}
				}
			}

			// Held until every download succeeds, when the update task writes these bytes over the
			// local config.
			gLobbyResourceList_Config = www.bytes;

			// The branch compares the whole config text rather than testing whether the queue is
			// empty, so any textual change routes to the download step.
			if (!local_config_txt.Equals(www.text))
				SendEvent("DownLobbiesResource");
			else
				SendEvent("LoadLobbyResource");

			www.Dispose();
		}
		private void NetResourceConfig_Fail(WWW www)
		{
			// Retry sends the same request again; the other choice exits the plug.
			SingletonUI<NoticePanel>.Instance.Open("网络异常,请检查网络,重试!", NetGetResourceConfig, SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
		}

		public static List<Data_Bundle> gDownLobbyResourceList = new List<Data_Bundle>();
		public static byte[] gLobbyResourceList_Config;

	}
}
