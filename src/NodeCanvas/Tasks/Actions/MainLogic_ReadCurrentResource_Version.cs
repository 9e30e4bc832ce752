/*
 * Opens the loading panel and then sends EnterPlug right away, with no version read.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;

	[Category("框架逻辑")]
	[Name("读取当前资源版本")]
	public class MainLogic_ReadCurrentResource_Version : ActionTask
	{
		protected override void OnExecute()
		{

			SingletonUI<LoadingPanel>.Instance.Open("检测当前资源版本...", 1.0f);

			SendEvent("EnterPlug");
		}
	}
}
