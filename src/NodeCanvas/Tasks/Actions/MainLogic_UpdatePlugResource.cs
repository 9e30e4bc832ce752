/*
 * Downloads the plug bundles queued by MainLogic_CheckPlugResource and saves each into the cache.
 * The plug config.txt is written only after every bundle succeeds. It then sends LoadPlugResource,
 * or shows a disk-full notice that exits the plug.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;
	using System.Collections.Generic;
	[Name("更新插件资源")]
	[Category("框架逻辑")]
	public class MainLogic_UpdatePlugResource : ActionTask
	{
		/// <summary>
		/// Taken from the check task's static field at each execution.
		/// </summary>
		private static byte[] mPlugResourceList_Config;
		private List<Data_Bundle> mDownPlugResourceList;
		private bool mDownError = false;
		protected override void OnExecute()
		{
			mDownError = false;
			mPlugResourceList_Config = MainLogic_CheckPlugResource.gPlugResourceList_Config;
			mDownPlugResourceList = MainLogic_CheckPlugResource.gDownPlugResourceList;
			SingletonUI<DownProgressPanel>.Instance.Open("下载插件资源({0}KB/{1}KB)", mDownPlugResourceList, CallBack_NetResource, DownloadOver);


		}
		private void CallBack_NetResource(WWW www)
		{
			// A failed write only sets the flag; the remaining downloads continue.
			if(!FileTable.SaveFile(ResourcesHelper.GetSaveBundlePath(www.url), www.bytes))
			{
				mDownError = true;
			}
			Debug.Log("下载插件资源:" + ResourcesHelper.GetSaveBundlePath(www.url));
			www.Dispose();
		}
		private void DownloadOver()
		{
			// The config is not saved when a bundle failed, so the next check treats the plug
			// resources as still out of date.
			if(mDownError)
			{
				SingletonUI<NoticePanel>.Instance.Open("磁盘空间已满,请先清理磁盘!", SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
				return;
			}

			if(!FileTable.SaveFile(ResourcesHelper.GetResourcePath(ResourceSource.plug, string.Empty,
				string.Empty, "config.txt", ResourceLocation.Local_Bundle_Cache), mPlugResourceList_Config))
			{
				mDownError = true;
			}

			Debug.Log("下载插件资源完成");

			SingletonUI<DownProgressPanel>.Instance.Close();


			// Also catches a failed write of the config itself.
			if(mDownError)
			{
				SingletonUI<NoticePanel>.Instance.Open("磁盘空间已满,请先清理磁盘!", SingletonBehaviour<GlobalManager>.Instance.ExitPlug);
			}
			else
			{
				SendEvent("LoadPlugResource");
			}
		}
	}

}
