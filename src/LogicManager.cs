/*
 * Loads the main NodeCanvas state-machine prefab from the plug resources at init, keeps it across
 * scene loads, and forwards event names and state changes to it.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;

public class LogicManager : SingletonBehaviour<LogicManager> {

    public FSMOwner mMainLogic;

    protected override void DoInit()
    {
        mMainLogic = ResourceManager.Instance.GetResource<FSMOwner>(ResourceSource.plug,"prefab/logic/","mainlogic",true);
        GameObject.DontDestroyOnLoad(mMainLogic.gameObject);
    }
    
    public void SentEvent(string event_name)
    {
        mMainLogic.SendEvent(event_name);
    }

    public void GoToState(string name)
    {
        mMainLogic.TriggerState(name);
    }
}
