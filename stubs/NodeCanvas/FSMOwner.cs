// Stands in for NodeCanvas's FSMOwner (NodeCanvas.StateMachines): runs a state graph given as data in a prefab.
using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.StateMachines
{
    [Serializable]
    public class FSMState
    {
        public string name;
        public string task;
    }

    [Serializable]
    public class FSMTransition
    {
        public string from;
        public string @event;
        public string to;
    }

    public class FSMOwner : MonoBehaviour
    {
        public List<FSMState> states = new List<FSMState>();
        public List<FSMTransition> transitions = new List<FSMTransition>();

        // Runtime state, made lazily so that a prefab asset never holds any to be copied.
        Dictionary<string, ActionTask> tasks;
        List<string> pending;
        FSMState current;

        static readonly Dictionary<string, Type> taskTypes = new Dictionary<string, Type>();

        public string CurrentStateName { get { return current == null ? null : current.name; } }

        void Start()
        {
            if (current == null && states.Count > 0) Enter(states[0]);
        }

        void Update()
        {
            if (pending != null)
            {
                // Only the events queued before this frame; those sent meanwhile wait for the next Update.
                var events = pending.ToArray();
                pending.RemoveRange(0, events.Length);
                foreach (var name in events) Take(name);
            }
            ActionTask task = TaskOf(current);
            if (task != null) task.Tick();
        }

        public void SendEvent(string name)
        {
            if (pending == null) pending = new List<string>();
            pending.Add(name);
        }

        public void TriggerState(string name)
        {
            FSMState state = states.Find(s => s.name == name);
            if (state == null) { Debug.LogError("[FSM] no state " + name); return; }
            Enter(state);
        }

        void Take(string name)
        {
            string from = CurrentStateName;
            FSMTransition tr = transitions.Find(t => t.from == from && t.@event == name);
            FSMState to = tr == null ? null : states.Find(s => s.name == tr.to);
            if (to == null) { Debug.Log("[FSM] event " + name + " dropped in state " + from); return; }
            Enter(to);
        }

        void Enter(FSMState state)
        {
            ActionTask old = TaskOf(current);
            if (old != null) old.Stop();
            current = state;
            Debug.Log("[FSM] " + state.name);
            ActionTask task = TaskOf(state);
            if (task != null) task.Execute();
        }

        ActionTask TaskOf(FSMState state)
        {
            if (state == null) return null;
            if (tasks == null)
            {
                tasks = new Dictionary<string, ActionTask>();
                foreach (var s in states) tasks[s.name] = CreateTask(s);
            }
            ActionTask task;
            return tasks.TryGetValue(state.name, out task) ? task : null;
        }

        ActionTask CreateTask(FSMState state)
        {
            if (string.IsNullOrEmpty(state.task)) return null;
            Type type = FindTaskType(state.task);
            if (type == null) { Debug.LogError("[FSM] no task type " + state.task + " for state " + state.name); return null; }
            var task = (ActionTask)Activator.CreateInstance(type);
            task.owner = this;
            return task;
        }

        static Type FindTaskType(string name)
        {
            Type found;
            if (taskTypes.TryGetValue(name, out found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                    if (t != null && t.Name == name && !t.IsAbstract && typeof(ActionTask).IsAssignableFrom(t))
                    {
                        taskTypes[name] = t;
                        return t;
                    }
            }
            return null;
        }
    }
}
