/*
 * Loads the selected game's bundles through the progress panel, then sends EnterGame. Earlier game
 * bundles are released first.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;
	using System.Collections.Generic;
	[Category("框架逻辑")]
	[Name("载入游戏资源")]
	public class MainLogic_LoadResource_Bundles_Game : ActionTask
	{
		protected override void OnExecute()
		{
			// Stays null when not preloading, and the progress panel receives it as is.
			List<Data_Bundle> list = null;

			// Released before loading so that bundles from the previous game are not still held
			// alongside the new set.
			SingletonBehaviour<ResourceManager>.Instance.ReleaseResourceBundle(ResourceSource.game);

			if(ResourcesHelper.IsPreloadBundle())
			{
				string path = ResourcesHelper.GetResourcePath(ResourceSource.game, GlobalData.gPlug_Runtime_Conf.select_game_id,
					GlobalData.gPlug_Runtime_Conf.select_game_mould_id, "config.txt", ResourceManager.gResourceLocation);
				// When preloading, the bundle list comes from the config.txt at the current
				// resource location.
				list = ReadTable.Read<List<Data_Bundle>>(FileTable.ReadFile(path));
			}

			SingletonUI<LoadProgressPanel>.Instance.Open("正在加载游戏资源({0}%)", ResourceSource.game, list, LoadBundlesOver);

		}
		private void LoadBundlesOver()
		{
			SendEvent("EnterGame");
		}
	}
}
