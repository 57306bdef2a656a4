/*
 * Base class for xNode dialogue graph nodes: shared traversal over the "enter" and "exit" ports,
 * plus virtual metadata getters that subclasses override. GetNextDialogueNode and
 * GetDialogueNodesOut step over Thru nodes and run each one's task through
 * ProcessPotentialThroughNode as they pass it. GetDialogueNodesOut also expands If nodes into the
 * nodes behind both of their branches. GetAllAnswers collects the Answer nodes linked from "exit",
 * looking through Thru nodes without running their tasks. The port names used here must match the
 * ports that subclasses declare.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using XNode;

namespace BigOS.Localization.DialogueSystem {
    public abstract class DialogueNode : Node {

        /// <summary>
        /// Follows only the first link on "enter". Gives null when nothing is linked, when the
        /// linked node is gone, or when that node is not a DialogueNode.
        /// </summary>
        public DialogueNode GetPreviousDialogueNode() {
            NodePort myOnlyPort = GetInputPort("enter");
            List<NodePort> connectionsEnter = myOnlyPort.GetConnections();
            if (!myOnlyPort.IsConnected || connectionsEnter.Count == 0 ||  connectionsEnter[0].node == null) return null;
            return connectionsEnter[0].node as DialogueNode;
        }
        /// <summary>
        /// Follows only the first link on "exit". A Thru there has its task run, and the walk then
        /// continues from it, so a chain of Thru nodes is skipped. For example, exit to T1, T1 to
        /// T2, T2 to M runs T1's and T2's tasks and returns M. Any other node is returned as is, or
        /// null if it is not a DialogueNode.
        /// </summary>
        public virtual DialogueNode GetNextDialogueNode()
        {
            NodePort myOnlyPort = GetOutputPort("exit");
            List<NodePort> connectionsExit = myOnlyPort.GetConnections();
            if (!myOnlyPort.IsConnected) return null;
            ProcessPotentialThroughNode(connectionsExit[0].node as DialogueNode);
            if (connectionsExit[0].node is Thru)
            {
                return (connectionsExit[0].node as Thru).GetNextDialogueNode();
            }
            return myOnlyPort.GetConnections()[0].node as DialogueNode;
        }

        /// <summary>
        /// Gathers the nodes linked from "exit", or from "enter" when the flag is set, in link
        /// order. Every Thru or If reached is replaced by what lies behind it, so the list holds
        /// only other node kinds. For example, exit linked to a Thru leading to M1, and directly to
        /// M2, gives [M1, M2]. The same node reached by two paths appears twice.
        /// </summary>
        public List<DialogueNode> GetDialogueNodesOut(bool actuallyGetTheInNodes = false)
        {
            NodePort myOnlyPort = actuallyGetTheInNodes ? GetInputPort("enter") : GetOutputPort(this is If ? "exitTrue" : "exit");
            List<NodePort> connectionsExit = myOnlyPort.GetConnections();
            // An If has no "exit": the nodes behind its exitFalse follow those behind its exitTrue.
            if (!actuallyGetTheInNodes && this is If) connectionsExit.AddRange(GetOutputPort("exitFalse").GetConnections());
            List<DialogueNode> nodes = new List<DialogueNode>();
            if (connectionsExit.Count == 0) return nodes;
            foreach (NodePort node in connectionsExit)
            {
                // A Thru's task runs here even on a backward walk over "enter" links.
                ProcessPotentialThroughNode(node.node as DialogueNode);
                // Thru and If nodes are expanded into the nodes behind them, in place of
                // themselves.
                if (node.node is Thru || node.node is If)
                {
                    // treat this parsing specific classes
                    nodes.AddRange((node.node as DialogueNode).GetDialogueNodesOut(actuallyGetTheInNodes));
                }
                else
                {
                    nodes.Add(node.node as DialogueNode);
                }
            }
            return nodes;
        }

        /// <summary>
        /// Subclasses of Thru also match the "is" check, and a missing node (null) is no Thru. The
        /// task runs once per call, with no guard against repeats.
        /// </summary>
        public void ProcessPotentialThroughNode(DialogueNode potentialThroughNode)
        {
            if (potentialThroughNode is Thru || potentialThroughNode?.GetType().IsSubclassOf(typeof(Thru)) == true)
            {
                Debug.Log("Performing Task: " + potentialThroughNode.name);
                (potentialThroughNode as Thru).PerformTask();
            }
        }
        /// <summary>
        /// Adds Answer nodes linked directly from "exit". Through a Thru, it adds the answers
        /// behind that Thru's own exit, recursively. Unlike the walks above, no Thru task runs
        /// here. The log line reports the count for this node only, including answers found behind
        /// Thru nodes.
        /// </summary>
        public List<Answer> GetAllAnswers()
        {
            List<Answer> result = new List<Answer>();
            NodePort myOnlyPort = GetOutputPort("exit");
            List<NodePort> connectionsExit = myOnlyPort.GetConnections();
            // An unlinked exit gives an empty list, so the recursive loop below can iterate over it.
            if (!myOnlyPort.IsConnected) return result;
            foreach (NodePort node in connectionsExit)
            {
                if(node.node is Answer)
                {
                    result.Add(node.node as Answer);
                }
                if(node.node is Thru)
                {
                    foreach(Answer answer in (node.node as DialogueNode).GetAllAnswers())
                    {
                        result.Add(answer);
                    }
                }
            }
            Debug.Log("Getting answers from node " + this.name + ". Got " + result.Count.ToString());
            return result;
        }

        /// <summary>
        /// Hook for after a node is copied; it does nothing here, and ID-carrying subclasses
        /// override it to draw fresh IDs.
        /// </summary>
        public virtual void JustMadeADuplicate()
        {
        }

        // metadata stuff 
        public virtual string GenerateMetadata()
        {
            // The base getters return the four-letter text "null", not a null reference.
            return "null";
        }
        public virtual string GetDialogueMetadata()
        {
            return "null";
        }
        public virtual string GetInterlocutorMetadata()
        {
            return "null";
        }
        public virtual string GetEmoteMetadata()
        {
            return "null";
        }
        public virtual string GetDirectionsMetadata()
        {
            return "null";
        }
        public virtual string GetContent()
        {
            return "null";
        }

    }
}
