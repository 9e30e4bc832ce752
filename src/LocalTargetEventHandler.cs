using EasyAR;
using UnityEngine;


/**
 * the handler of target status, like TargetFoundHandler and TargetLostHandler
 * just find / lost will change the status of this handler
 * 
 * arDataName holds the name of the found target without its extension
 */

// the state enum: found / lost
public enum ARTargetState
{
	None,
	Found,
	Lost,
}


public class LocalTargetEventHandler : ImageTargetBehaviour
{
	// static variable will be cross stages
	public static ARTargetState State;
	/// <summary>
	/// Both statics are shared by every instance, so the latest found or lost event from any target
	/// overwrites them.
	/// </summary>
	public static string arDataName;

	protected override void Awake()
	{
		base.Awake();
		TargetFound += OnTargetFound;
		TargetLost += OnTargetLost;
	}
	
	private void OnTargetFound(TargetAbstractBehaviour behaviour)
	{
		Debug.Log("Found: " + Target.Id);
		State = ARTargetState.Found;
		// Keeps the text before the first dot: "card.v2.png" gives "card"; a name with no dot is
		// kept whole.
		arDataName = Target.Name.Split('.')[0];

	}
	
	private void OnTargetLost(TargetAbstractBehaviour behaviour)
	{
		Debug.Log("Lost: " + Target.Id);
		State = ARTargetState.Lost;
		arDataName = string.Empty;
	}
}
