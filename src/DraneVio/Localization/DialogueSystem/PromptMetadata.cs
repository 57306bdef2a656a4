/*
 * Node holding a free-text prompt, plus which of a node's up to three contents (primary, secondary
 * or tertiary) it is meant for; it declares no ports and has no logic.
 */
using XNode;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem
{
    [NodeTint(136, 252, 3)]
    [NodeWidth(400)]
    public class PromptMetadata : DialogueNode
    {

        public enum TargetsContentEnum
        {
            primaryContent,
            secondaryContent,
            tertiaryContent,
        }

        public TargetsContentEnum contentNumber;

        [TextArea(6, 6)]
        public string content = "";


    }
}
