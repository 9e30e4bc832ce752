/*
 * Downloads the lobby bundles queued by MainLogic_CheckLobbyResource and saves them into the
 * cache. It then writes the lobby's new config.txt, but only when every bundle was saved. On
 * success it sends LoadLobbyResource; a failed write shows a disk-full notice that exits.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;
	using System.Collections.Generic;

	[Category("框架逻辑")]
	[Name("更新大厅资源")]
	public class MainLogic_UpdateLobbyResource : ActionTask
	{

		/// <summary>
		/// The remote config bytes taken from the check task and written after the bundles.
		/// </summary>
		private static byte[] mLobbyResourceList_Config;
		private List<Data_Bundle> mDownLobbyResourceList;
		/// <summary>
		/// Reset in OnExecute; set when any bundle or config write fails.
		/// </summary>
		private bool mDownError = false;

		protected override void OnExecute()
		{
			mDownError = false;

			mLobbyResourceList_Config = MainLogic_CheckLobbyResource.gLobbyResourceList_Config;
			mDownLobbyResourceList = MainLogic_CheckLobbyResource.gDownLobbyResourceList;
			SingletonUI<DownProgressPanel>.Instance.Open("下载大厅资源({0}KB/{1}KB)", mDownLobbyResourceList, CallBack_NetResource, DownloadOver);

		}
		private void CallBack_NetResource(WWW www)
		{
			// The save path is derived from the download URL.
			if(!FileTable.SaveFile(ResourcesHelper.GetSaveBundlePath(www.url), www.bytes))
			{
				mDownError = true;
			}

			Debug.Log("下载大厅资源:" + ResourcesHelper.GetSaveBundlePath(www.url));

			www.Dispose();
		}

		private void DownloadOver()
		{
			// The config is skipped on failure, so the next check sees a mismatch and downloads
			// again.
			if(mDownError)
			{
				SingletonUI<NoticePanel>.Instance.Open("磁盘空间已满,请先清理磁盘!", SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
				return;
			}

			if(!FileTable.SaveFile(ResourcesHelper.GetResourcePath(ResourceSource.lobby, GlobalData.gPlug_Runtime_Conf.select_lobby_id,
				GlobalData.gPlug_Runtime_Conf.select_lobby_mould_id, "config.txt", ResourceLocation.Local_Bundle_Cache),
				mLobbyResourceList_Config))
			{
				mDownError = true;
			}

			Debug.Log("下载大厅资源完成");

			SingletonUI<DownProgressPanel>.Instance.Close();


			// This second check covers a failed config write.
			if(mDownError)
			{
				SingletonUI<NoticePanel>.Instance.Open("磁盘空间已满,请先清理磁盘!", SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
			}
			else
			{
				SendEvent("LoadLobbyResource");
			}
		}
	}

}
