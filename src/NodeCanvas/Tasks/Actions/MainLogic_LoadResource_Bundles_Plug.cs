/*
 * Loads the plug's own bundles and then reads the lobby configuration. After that it sends
 * EnterPlug and closes the progress panel.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;
	using System.Collections.Generic;
	[Name("载入插件资源")]
	[Category("框架逻辑")]
	public class MainLogic_LoadResource_Bundles_Plug : ActionTask
	{
		protected override void OnExecute()
		{
			List<Data_Bundle> list = null;

			if(ResourcesHelper.IsPreloadBundle())
			{
				string path = ResourcesHelper.GetResourcePath(ResourceSource.plug, string.Empty,
					string.Empty, "config.txt", ResourceManager.gResourceLocation);
				// The plug paths take empty lobby and mould ids, since the plug is not tied to a
				// lobby.
				list = ReadTable.Read<List<Data_Bundle>>(FileTable.ReadFile(path));
			}

			SingletonUI<LoadProgressPanel>.Instance.Open("正在加载插件资源({0}%)", ResourceSource.plug, list, LoadBundlesOver);

		}
		private void LoadBundlesOver()
		{
			//读取配置
			ConstLobbyData.LoadConf();
			SendEvent("EnterPlug");
			SingletonUI<LoadProgressPanel>.Instance.Close();
		}
	}

}
