// Stand-in for UniFramework.Machine: StateMachine (nodes by type name, Run, Update) and IStateNode.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniFramework.Machine
{
    public interface IStateNode
    {
        void OnCreate(StateMachine machine);
        void OnEnter();
        void OnUpdate();
        void OnExit();
    }

    /// <summary>
    /// UniFramework's StateMachine also offers ChangeState and a blackboard; this one has neither,
    /// so the node that Run enters stays current.
    /// </summary>
    public class StateMachine
    {
        readonly Dictionary<string, IStateNode> _nodes = new Dictionary<string, IStateNode>();
        IStateNode _curNode;

        public object Owner { get; private set; }

        public StateMachine(object owner)
        {
            Owner = owner;
        }

        public void Update()
        {
            _curNode?.OnUpdate();
        }

        public void Run<TNode>() where TNode : IStateNode => Run(typeof(TNode).FullName);

        public void Run(string entryNode)
        {
            _curNode = TryGetNode(entryNode);
            if (_curNode == null) throw new Exception($"Not found entry node: {entryNode}");
            _curNode.OnEnter();
        }

        public void AddNode<TNode>() where TNode : IStateNode
        {
            AddNode((IStateNode)Activator.CreateInstance(typeof(TNode), true));
        }

        public void AddNode(IStateNode stateNode)
        {
            if (stateNode == null) throw new ArgumentNullException(nameof(stateNode));
            string name = stateNode.GetType().FullName;
            if (_nodes.ContainsKey(name))
            {
                Debug.LogError($"State node already existed : {name}");
                return;
            }
            stateNode.OnCreate(this);
            _nodes.Add(name, stateNode);
        }

        IStateNode TryGetNode(string nodeName)
        {
            _nodes.TryGetValue(nodeName, out var n);
            return n;
        }
    }
}
