/*
 * Node with a summary text localized under its inherited ID. After each deserialization
 * contentRepeated is refreshed from DialogueIDsSystem, and RepraceEntry only logs.
 */
using UnityEngine;
using XNode;

namespace BigOS.Localization.DialogueSystem {
    [NodeTint(212, 132, 0), NodeWidth(340)]
    public class Summary : DialogueSummaryIDNode, ISerializationCallbackReceiver
    {
        [HideInInspector]
        public bool led;

        [TextArea(4, 4)]
        public string content = "";
        [HideInInspector]
        public bool contentRepeated;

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
            else
            {
                contentRepeated = false;
            }
        }

        public void RepraceEntry()
        {
            Debug.Log("replace");
        }

        public override string GetContent()
        {
            return content;
        }
    }
}
