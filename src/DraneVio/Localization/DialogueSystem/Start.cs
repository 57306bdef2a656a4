/*
 * Entry node of a dialogue graph, with only an output port and an onStateChange action for
 * listeners. GenerateStructure asks the DialogueCore in the open scene to rebuild dialogues from
 * the graphs, so one must exist in that scene.
 */
using XNode;
using System;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem
{
    [NodeTint(0, 200, 133)]
    public class Start : DialogueNode, ISerializationCallbackReceiver
    {
        [Output] public Empty exit;
        public Action onStateChange;


        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
        }

        public void GenerateStructure() {
            DialogueCore dc = GameObject.FindObjectOfType<DialogueCore>();
            dc.GenerateDialoguesFromGraph();
        }
        public override System.Object GetValue(NodePort port)
        {
            return null;
        }
    }
}
