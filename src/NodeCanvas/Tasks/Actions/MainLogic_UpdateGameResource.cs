/*
 * Downloads the game bundles queued by MainLogic_CheckGameResource and saves each one to the
 * cache. The game's config.txt is saved only when every bundle was written. Any save failure shows
 * a disk-full notice that exits; otherwise it sends LoadGameResource.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;
	using System.Collections.Generic;

	[Category("框架逻辑")]
	[Name("更新游戏资源")]
	public class MainLogic_UpdateGameResource : ActionTask
	{
		/// <summary>
		/// A copy of the remote config bytes taken from the check task, written to disk last.
		/// </summary>
		private static byte[] mGameResourceList_Config;
		private List<Data_Bundle> mDownGameResourceList;
		/// <summary>
		/// Set by any failed write, and reset on each execution so an earlier failure does not
		/// carry over.
		/// </summary>
		private bool mDownError = false;
		protected override void OnExecute()
		{

			mDownError = false;
			// The download progress panel replaces the loading panel.
			SingletonUI<LoadingPanel>.Instance.Close();

			mGameResourceList_Config = MainLogic_CheckGameResource.gGameResourceList_Config;
			mDownGameResourceList = MainLogic_CheckGameResource.gDownGameResourceList;
			SingletonUI<DownProgressPanel>.Instance.Open("下载游戏资源({0}KB/{1}KB)", mDownGameResourceList, CallBack_NetResource, DownloadOver);

		}
		private void CallBack_NetResource(WWW www)
		{
			// A failed save does not stop the other downloads; the flag is checked once all have
			// finished.
			if(!FileTable.SaveFile(ResourcesHelper.GetSaveBundlePath(www.url), www.bytes))
			{
				mDownError = true;
			}

			Debug.Log("下载" + GlobalData.gPlug_Runtime_Conf.select_game_id + "游戏资源:" + ResourcesHelper.GetSaveBundlePath(www.url));

			www.Dispose();
		}

		private void DownloadOver()
		{
			// The config is not saved when a bundle failed, so the cached config still differs
			// from the server's and the next check queues the bundles again.
			if(mDownError)
			{
				SingletonUI<NoticePanel>.Instance.Open("磁盘空间已满,请先清理磁盘!", SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
				return;
			}

			// Writing the config marks the cache as up to date for the next check.
			if(!FileTable.SaveFile(ResourcesHelper.GetResourcePath(ResourceSource.game, GlobalData.gPlug_Runtime_Conf.select_game_id,
				GlobalData.gPlug_Runtime_Conf.select_game_mould_id, "config.txt", ResourceLocation.Local_Bundle_Cache),
				mGameResourceList_Config))
			{
				mDownError = true;
			}

			Debug.Log("下载" + GlobalData.gPlug_Runtime_Conf.select_game_id + "游戏资源完成");

			SingletonUI<DownProgressPanel>.Instance.Close();


			// Checked again because saving the config can also fail.
			if(mDownError)
			{
				SingletonUI<NoticePanel>.Instance.Open("磁盘空间已满,请先清理磁盘!", SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
			}
			else
			{
				SendEvent("LoadGameResource");
			}

		}

	}

}
