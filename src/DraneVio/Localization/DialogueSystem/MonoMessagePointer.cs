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
            // Other lengths, or a scene with no DialogueCore, skip the lookup and give null.
            if(dialogueCore && signature.Length == 6)
            {
                return dialogueCore.GetMonoMessage(signature);
            }

            return null;
        }

    }
}
