/*
 * Starts the selected game. It records a StartGame operation whose code is Plug_SceneFlag +
 * activity index × 100 + StartGame; index 2 gives flag + 200 + StartGame. It then notifies the
 * plug state manager and loads the game's start scene.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;
	[Name("进入游戏")]
	[Category("框架逻辑")]
	public class MainLogic_EnterGame : ActionTask
	{

		protected override void OnExecute()
		{
			Debug.Log("进入游戏：" + GlobalData.gPlug_Runtime_Conf.select_game_id);

			//记录操作
			SingletonBehaviour<OpcodeManager>.Instance.RecordOperate((int)OperateCode.Plug_SceneFlag + ConstLobbyData.gSelectActivityIndex * 100 + (int)EOperateOpcode.StartGame);

			SingletonBehaviour<PlugStateManager>.Instance.OnEnterGame();

			// The scene name is "<game id>_<mould id>_start"; for example, id g1 and mould m2 give
			// "g1_m2_start".
			SingletonBehaviour<GloSceneManager>.Instance.LoadScene(GlobalData.gPlug_Runtime_Conf.select_game_id + "_"
				+ GlobalData.gPlug_Runtime_Conf.select_game_mould_id + "_start", LoadSceneOver);

		}
		/// <summary>
		/// Closes the progress panel that the resource-loading task left open once the scene has
		/// loaded.
		/// </summary>
		private void LoadSceneOver()
		{
			SingletonUI<LoadProgressPanel>.Instance.Close();
		}
	}
}
