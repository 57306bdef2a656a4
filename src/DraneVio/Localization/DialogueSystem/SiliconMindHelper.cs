/*
 * Wide node holding a large free-text block and a single output port.
 */
using XNode;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem {
    [NodeTint(109, 25, 158)]
    [NodeWidth(500)]
    public class SiliconMindHelper : DialogueNode
    {
        [TextArea(25, 25)]
        public string siliconText;

        [Output] public Empty exit;

        const string interlocutorsAddress = "Assets/Config/Dialogues/_InterlocutorsData.asset";
    }
}
