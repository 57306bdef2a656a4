// Stand-in for xNode's XNode namespace; this is not xNode's code. It is written from what src/ calls:
// nodes are ScriptableObjects in a graph, and a node's ports come from its fields marked [Input] or
// [Output], as in xNode. NodePort.Connect is how the host wires a graph, as the graph editor does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace XNode
{
    public abstract class Node : ScriptableObject
    {
        public NodeGraph graph;
        readonly List<NodePort> ports = new List<NodePort>();

        public NodePort GetInputPort(string fieldName)
        {
            return ports.FirstOrDefault(p => p.IsInput && p.fieldName == fieldName);
        }

        public NodePort GetOutputPort(string fieldName)
        {
            return ports.FirstOrDefault(p => !p.IsInput && p.fieldName == fieldName);
        }

        protected virtual void Init() { }

        public virtual object GetValue(NodePort port)
        {
            return null;
        }

        internal void Create(NodeGraph owner)
        {
            graph = owner;
            foreach (var field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.IsDefined(typeof(InputAttribute))) ports.Add(new NodePort(field.Name, true, this));
                if (field.IsDefined(typeof(OutputAttribute))) ports.Add(new NodePort(field.Name, false, this));
            }
            Init();
        }

        [AttributeUsage(AttributeTargets.Field)]
        public class InputAttribute : Attribute { }

        [AttributeUsage(AttributeTargets.Field)]
        public class OutputAttribute : Attribute { }

        [AttributeUsage(AttributeTargets.Class)]
        public class NodeTintAttribute : Attribute
        {
            /// <summary>
            /// The colour is dropped in this stub; xNode's NodeTint keeps it so the editor can draw
            /// the node in that colour.
            /// </summary>
            public NodeTintAttribute(byte r, byte g, byte b) { }
        }

        [AttributeUsage(AttributeTargets.Class)]
        public class NodeWidthAttribute : Attribute
        {
            public NodeWidthAttribute(int width) { }
        }
    }

    public abstract class NodeGraph : ScriptableObject
    {
        public List<Node> nodes = new List<Node>();

        public T AddNode<T>() where T : Node
        {
            var node = CreateInstance<T>();
            node.name = typeof(T).Name;
            nodes.Add(node);
            node.Create(this);
            return node;
        }
    }

    public class NodePort
    {
        readonly List<NodePort> connections = new List<NodePort>();

        public string fieldName { get; }
        public bool IsInput { get; }
        public Node node { get; }

        public NodePort(string fieldName, bool isInput, Node node)
        {
            this.fieldName = fieldName;
            IsInput = isInput;
            this.node = node;
        }

        public int ConnectionCount => connections.Count;
        public bool IsConnected => connections.Count > 0;

        public List<NodePort> GetConnections()
        {
            return new List<NodePort>(connections);
        }

        /// <summary>
        /// Links both ports with no checks in this stub; xNode's Connect refuses a null port, the
        /// port itself, an existing connection and a port of the same direction.
        /// </summary>
        public void Connect(NodePort port)
        {
            connections.Add(port);
            port.connections.Add(this);
        }
    }
}
