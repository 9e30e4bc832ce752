/*
 * Enters the lobby. It releases the previous game's bundles and then loads the scene "<lobby
 * id>_<mould id>_start", closing the progress panel when the load finishes.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;

	[Category("框架逻辑")]
	[Name("进入游戏大厅")]
	public class MainLogic_EnterLobby : ActionTask
	{
		protected override void OnExecute()
		{

			//释放上一局游戏资源
			SingletonBehaviour<ResourceManager>.Instance.ReleaseResourceBundle(ResourceSource.game);
			// The lobby and mould ids are the ones stored from the server response in
			// MainLogic_Request_Server_Data.
			SingletonBehaviour<GloSceneManager>.Instance.LoadScene(GlobalData.gPlug_Runtime_Conf.select_lobby_id + "_"
				+ GlobalData.gPlug_Runtime_Conf.select_lobby_mould_id + "_start", LoadSceneOver);

		}
		private void LoadSceneOver()
		{
			SingletonUI<LoadProgressPanel>.Instance.Close();
		}
	}

}
