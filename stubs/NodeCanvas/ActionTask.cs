// Stands in for NodeCanvas's ActionTask (NodeCanvas.Framework) and ParadoxNotion.Design's Name/Category attributes.
using System;

namespace NodeCanvas.Framework
{
    /// <summary>The work of one FSM state: OnExecute on entering, OnUpdate every frame, OnStop on leaving.</summary>
    public abstract class ActionTask
    {
        internal NodeCanvas.StateMachines.FSMOwner owner;

        protected virtual void OnExecute() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnStop() { }

        /// <summary>Queues the event on the owner; it is taken on the owner's next Update.</summary>
        protected void SendEvent(string name) { owner.SendEvent(name); }

        internal void Execute() { OnExecute(); }
        internal void Tick() { OnUpdate(); }
        internal void Stop() { OnStop(); }
    }
}

namespace ParadoxNotion.Design
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NameAttribute : Attribute
    {
        public readonly string name;
        public NameAttribute(string name) { this.name = name; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CategoryAttribute : Attribute
    {
        public readonly string category;
        public CategoryAttribute(string category) { this.category = category; }
    }
}
