/*
 * An xNode node holding one answer line, entered through the enter port and left through exit;
 * GetValue yields null for every port. On each deserialization, contentRepeated is recomputed from
 * DialogueIDsSystem.IsContentRepeated, and DTSGraph leaves answers out of path-based prompt lines.
 */
using UnityEngine;
using XNode;

namespace BigOS.Localization.DialogueSystem
{
    [Node.NodeTint(5, 111, 97)]    [Node.NodeWidth(400)]
    public class Answer : DialogueSummaryIDNode, ISerializationCallbackReceiver
    {
      
        [Input] public Empty enter; 
        [TextArea(2, 2)]
        public string content;
        [HideInInspector] public bool contentRepeated;
        [Output] public Empty exit;
        
        
        
        public override object GetValue(NodePort port) {
            return null ;
        }

        public override string GetContent()
        {
            return content;
        }

        public void OnBeforeSerialize() { }

        /// <summary>
        /// Runs after every load, so the saved contentRepeated value is always overwritten by a
        /// fresh check of the current content.
        /// </summary>
        public void OnAfterDeserialize()
        {
            if (DialogueIDsSystem.IsContentRepeated(content))
            {
                contentRepeated = true;
                return;
            }
            contentRepeated = false;
        }

        public void RepraceEntry()
        {
            UnityEngine.Debug.Log("replace");
        }
    }
}
