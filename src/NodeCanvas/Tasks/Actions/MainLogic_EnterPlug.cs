/*
 * Routes entry into the plug. With no direct-activity info it goes straight to the lobby.
 * Otherwise it looks up the requested activity and stores it with its index and data, then asks
 * BookLogic to enter the game.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;
	[Name("进入插件")]
	[Category("框架逻辑")]
	public class MainLogic_EnterPlug : ActionTask
	{
		protected override void OnExecute()
		{

			SingletonUI<LoadingPanel>.Instance.Open("请求进入插件...", 1.0f);

			// 检查活动id
			if(GlobalData.gDirectActivityInfo == null)
			{
				//直接进入大厅
				SendEvent("EnterLobby");
				// The return skips the activity lookup, which needs gDirectActivityInfo.
				return;
			}
			// 选择活动
			ConstLobbyData.gSelectActivity = GlobalMsgData.GetSelectActivity(GlobalData.gDirectActivityInfo.activityId);
			// An unknown activity id shows a notice whose only action exits.
			if(ConstLobbyData.gSelectActivity == null)
			{
				SingletonUI<NoticePanel>.Instance.Open("活动不存在!", SingletonBehaviour<GlobalManager>.Instance.Exit);
			}
			else
			{
				ConstLobbyData.gSelectActivity.activityData = GlobalData.gDirectActivityInfo.activityData;
				// The index feeds the operation codes recorded on game start and exit; FindIndex
				// gives -1 when no activity matches.
				ConstLobbyData.gSelectActivityIndex = GlobalMsgData.plug_data.result.Activity.FindIndex(x => x.activityId == ConstLobbyData.gSelectActivity.activityId);

				BookLogic.Msg_EnterGame();
			}

		}
	}

}
