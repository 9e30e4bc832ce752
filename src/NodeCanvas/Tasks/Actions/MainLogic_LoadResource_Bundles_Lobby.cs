/*
 * Loads the lobby bundles for the selected lobby and mould through the progress panel, then sends
 * EnterLobby. Unlike the game loader it releases nothing first.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;
	using System.Collections.Generic;

	[Category("框架逻辑")]
	[Name("载入大厅资源")]
	public class MainLogic_LoadResource_Bundles_Lobby : ActionTask
	{
		protected override void OnExecute()
		{
			List<Data_Bundle> list = null;


			if(ResourcesHelper.IsPreloadBundle())
			{
				string path = ResourcesHelper.GetResourcePath(ResourceSource.lobby, GlobalData.gPlug_Runtime_Conf.select_lobby_id,
					GlobalData.gPlug_Runtime_Conf.select_lobby_mould_id, "config.txt", ResourceManager.gResourceLocation);
				// Filled only when preloading is on; otherwise null is passed to the panel.
				list = ReadTable.Read<List<Data_Bundle>>(FileTable.ReadFile(path));
			}

			SingletonUI<LoadProgressPanel>.Instance.Open("正在加载大厅资源({0}%)", ResourceSource.lobby, list, LoadBundlesOver);

		}
		/// <summary>
		/// The progress panel is left open here; the lobby-entry task closes it after the scene
		/// loads.
		/// </summary>
		private void LoadBundlesOver()
		{
			SendEvent("EnterLobby");
		}
	}

}
