/*
 * Starts the framework. It loads the StartLoad scene, shows the splash and opens a loading panel,
 * then polls each update until the splash panel is gone and the native info has arrived before
 * sending InitOver.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;

	[Name("框架初始化")]
	[Category("框架逻辑")]
	public class MainLogic_Init : ActionTask
	{
		/// <summary>
		/// Static, so the value set in OnExecute can be read from outside the task as well.
		/// </summary>
		public static bool mShowSplashOver = false;

		protected override void OnExecute()
		{
			mShowSplashOver = false;
			SingletonBehaviour<GloSceneManager>.Instance.LoadScene("StartLoad");

			mShowSplashOver = ARSplash.ShowSplash();
			SingletonUI<LoadingPanel>.Instance.Open("初始化...", 1.0f);
		}

		protected override void OnUpdate()
		{
			// While a splash panel instance exists, the task keeps waiting.
			if (SingletonUI<SplashPanel>.Instance != null) return;

			if (mShowSplashOver && GlobalData.gNativeInfo != null)
			{
				SendEvent("InitOver");
			}
		}

	}
}
