/*
 * Sets the plug's bundle version according to where resources live. With a cache location, the
 * version is fetched over the network; with StreamingAssets, it is read from a local file; any
 * other location leaves it as is. Each path ends by sending EnterPlug, and a network failure
 * offers a retry or exit.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;

	[Category("框架逻辑")]
	[Name("获取CDN上当前最新资源版本")]
	public class MainLogic_ReadCurrentBundleVersion : ActionTask
	{
		protected override void OnExecute()
		{
			SingletonUI<LoadingPanel>.Instance.Open("获取服务器资源版本...", 1.0f);

			// Only the cache location needs the newest version from the network.
			if (ResourceManager.gResourceLocation == ResourceLocation.Local_Bundle_Cache)
			{
				Net_Get_BundleVersion();
			}
			else if (ResourceManager.gResourceLocation == ResourceLocation.Local_Bundle_StreamingAssets)
			{
				string path = ResourcesHelper.GetBundleVersionPath(ResourceLocation.Local_Bundle_StreamingAssets);
				string data = FileTable.ReadFile(path);
				// The file content is read as a single int.
				GameConfig.gPlug_Conf.bundle_version = ReadTable.Read<int>(data);
				//释放进入插件的过场
				SendEvent("EnterPlug");
			}
			else
			{
				SendEvent("EnterPlug");
			}
		}
		/// <summary>
		/// 网络获取资源版本号
		/// </summary>
		private void Net_Get_BundleVersion()
		{
			SingletonBehaviour<MessageManager>.Instance.SendMsg(ResourcesHelper.GetBundleVersionPath(ResourceLocation.Net_Bundle), NetBundleVersion_OK, NetBundleVersion_Error);

		}
		private void NetBundleVersion_OK(WWW www)
		{
			// The response text must be a plain integer, because int.Parse throws on anything
			// else.
			GameConfig.gPlug_Conf.bundle_version = int.Parse(www.text);

			//释放进入插件的过场
			SendEvent("EnterPlug");
		}
		private void NetBundleVersion_Error(WWW www)
		{
			// Retry calls Net_Get_BundleVersion again; the other choice exits the plug.
			SingletonUI<NoticePanel>.Instance.Open("网络异常,请检查网络,重试!", Net_Get_BundleVersion, SingletonBehaviour<GlobalManager>.Instance.ExitPlug);

		}

	}
}
