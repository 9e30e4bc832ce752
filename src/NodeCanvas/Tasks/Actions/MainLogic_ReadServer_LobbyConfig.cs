/*
 * An action task that overrides no ActionTask methods.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;

	[Category("框架逻辑")]
	[Name("读取服务器大厅配置数据")]
	public class MainLogic_ReadServer_LobbyConfig : ActionTask
	{

	}

}
