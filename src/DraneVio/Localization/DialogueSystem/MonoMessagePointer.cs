using XNode;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem
{
    /// <summary>
    /// Refers to a MonoMessage elsewhere through its six-character signature.
    /// </summary>
    [NodeTint(45,45,80)]
    public class MonoMessagePointer : DialogueNode
    {
        public string signature;

        [Input] public Empty enter;
        [Output] public Empty exit;

        DialogueCore dialogueCore;
        public MonoMessage GetMonoMessage() {
            if (!dialogueCore) dialogueCore = GameObject.FindObjectOfType<DialogueCore>();
            // Other lengths skip the lookup. The lookup result is not returned, so this method
            // always gives null.
            if(signature.Length == 6)
            {
                dialogueCore.GetMonoMessage(signature);
            }

            return null;
        }

    }
}
