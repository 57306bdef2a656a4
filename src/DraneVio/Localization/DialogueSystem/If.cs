/*
 * Branching node with one input and two outputs, true and false. IsConditionMet chooses the
 * branch; it is false in this base, so the false exit is taken unless a subclass overrides it.
 * GetNextDialogueNodeDeterministic takes the branch from its argument instead. Either way only the
 * first link of the chosen port is followed, and a Thru found there has its task run but is
 * returned itself instead of being stepped over.
 */
using System.Collections.Generic;
using XNode;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem
{
    [NodeTint(42, 163, 139)]
    public class If : DialogueNode, ISerializationCallbackReceiver
    {
        [Input] public Empty enter;


        [Output] public Empty exitTrue;
        [Output] public Empty exitFalse;

        public override DialogueNode GetNextDialogueNode()
        {
            NodePort conditionPort;
            if (IsConditionMet())
            {
                conditionPort = GetOutputPort("exitTrue");
            }
            else {
                conditionPort = GetOutputPort("exitFalse");
            }
            List<NodePort> connectionsExit = conditionPort.GetConnections();
            if (!conditionPort.IsConnected) return null;
            ProcessPotentialThroughNode(connectionsExit[0].node as DialogueNode);
            return connectionsExit[0].node as DialogueNode;
        }

        /// <summary>
        /// Same walk as GetNextDialogueNode, with the caller's flag replacing IsConditionMet.
        /// </summary>
        public virtual DialogueNode GetNextDialogueNodeDeterministic(bool conditionTrue)
        {
            NodePort conditionPort;
            if (conditionTrue)
            {
                conditionPort = GetOutputPort("exitTrue");
            }
            else
            {
                conditionPort = GetOutputPort("exitFalse");
            }
            List<NodePort> connectionsExit = conditionPort.GetConnections();
            if (!conditionPort.IsConnected) return null;
            ProcessPotentialThroughNode(connectionsExit[0].node as DialogueNode);
            return connectionsExit[0].node as DialogueNode;
        }

        public virtual bool IsConditionMet()
        {           
            return false;
        }

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {

        }


    }
}
