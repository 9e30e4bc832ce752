/*
 * An action task that overrides no ActionTask methods.
 */
namespace NodeCanvas.Tasks.Actions
{
	using UnityEngine;
	using NodeCanvas.Framework;
	using ParadoxNotion.Design;

	[Category("框架逻辑")]
	[Name("客户端比配服务器版本是否一致")]
	public class MainLogic_Client_Server_Version : ActionTask
	{

	}
}
