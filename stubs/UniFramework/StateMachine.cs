// Stand-in for UniFramework.Machine: StateMachine (nodes by type name, Run/ChangeState, Update, blackboard)
// and IStateNode.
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

    public class StateMachine
    {
        readonly Dictionary<string, object> _blackboard = new Dictionary<string, object>();
        readonly Dictionary<string, IStateNode> _nodes = new Dictionary<string, IStateNode>();
        IStateNode _curNode;
        IStateNode _preNode;

        public object Owner { get; private set; }
        public string CurrentNode => _curNode != null ? _curNode.GetType().FullName : string.Empty;
        public string PreviousNode => _preNode != null ? _preNode.GetType().FullName : string.Empty;

        public StateMachine(object owner)
        {
            Owner = owner;
        }

        public void Update()
        {
            _curNode?.OnUpdate();
        }

        public void Run<TNode>() where TNode : IStateNode => Run(typeof(TNode).FullName);
        public void Run(Type entryNode) => Run(entryNode.FullName);

        public void Run(string entryNode)
        {
            _curNode = TryGetNode(entryNode);
            _preNode = _curNode;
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

        public void ChangeState<TNode>() where TNode : IStateNode => ChangeState(typeof(TNode).FullName);
        public void ChangeState(Type nodeType) => ChangeState(nodeType.FullName);

        public void ChangeState(string nodeName)
        {
            if (string.IsNullOrEmpty(nodeName)) throw new ArgumentNullException(nameof(nodeName));
            IStateNode node = TryGetNode(nodeName);
            if (node == null)
            {
                Debug.LogError($"Can not found state node : {nodeName}");
                return;
            }
            Debug.Log($"{_curNode?.GetType().FullName} --> {node.GetType().FullName}");
            _preNode = _curNode;
            _curNode?.OnExit();
            _curNode = node;
            _curNode.OnEnter();
        }

        IStateNode TryGetNode(string nodeName)
        {
            _nodes.TryGetValue(nodeName, out var n);
            return n;
        }
    }
}
