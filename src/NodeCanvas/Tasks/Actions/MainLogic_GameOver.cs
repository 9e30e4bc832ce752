/*
 * Handles leaving a game. It records a GoExit operation coded like the StartGame one, notifies the
 * state manager and then either exits the plug or returns to the lobby. It clears the
 * direct-activity info afterwards so that later rounds take the normal lobby path.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;

	[Category("框架逻辑")]
	[Name("游戏结束")]
	public class MainLogic_GameOver : ActionTask
	{

		protected override void OnExecute()
		{

			//记录操作
			SingletonBehaviour<OpcodeManager>.Instance.RecordOperate((int)OperateCode.Plug_SceneFlag + ConstLobbyData.gSelectActivityIndex * 100 + (int)EOperateOpcode.GoExit);

			SingletonBehaviour<PlugStateManager>.Instance.OnExitGame();


			// 直接访问主界面是否关闭插件时，不返回主界面。直接退出插件
			if(GlobalData.gDirectActivityInfo != null && GlobalData.gDirectActivityInfo.returnType == 1)
			{
				SingletonBehaviour<GlobalManager>.Instance.Exit();
			}else
			{
				SendEvent("EnterLobby");
			}

			// 直接进入活动，不记录消息
			if(GlobalData.gDirectActivityInfo != null)
			{
				// Cleared after the routing decision, which reads it.
				GlobalData.gDirectActivityInfo = null;
			}
		}
	}
}
