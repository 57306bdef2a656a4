/*
 * Dialogue node with a screen side, text content, one input and one output. After each
 * deserialization it refreshes contentRepeated by asking DialogueIDsSystem whether this content is
 * repeated. RepraceEntry only logs, and GetValue gives null for every port.
 */
using System;
using System.Collections.Generic;
using XNode;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem
{
    [NodeTint(38, 38, 38)]
    public class Message : DialogueIDNode, ISerializationCallbackReceiver
    {
        [HideInInspector]
        public bool led;

        public static List<string> TMPList;
        [HideInInspector]
        public List<string> interlocutorList;
        public enum InterlocutorSide {
            Left,
            Right,
            Narration,
        }
        public InterlocutorSide interlocutorSide;

        [TextArea(5, 45)]
        public string content;
        [HideInInspector]
        public bool contentRepeated;

        [Input] public Empty enter;
        [Output] public Empty exit;


        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
            // Recomputed on every load, so the flag follows the current content and not a saved
            // value.
            if (DialogueIDsSystem.IsContentRepeated(content))
            {
                contentRepeated = true;
            }
            else {
                contentRepeated = false;
            }
        }

        public void RepraceEntry()
        {
            Debug.Log("replace");
        }

        public override System.Object GetValue(NodePort port)
        {
            return null;
        }
    }
}
