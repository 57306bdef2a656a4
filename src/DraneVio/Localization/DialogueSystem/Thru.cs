/*
 * Pass-through node that DialogueNode walks step over, running PerformTask as they pass it. Both
 * task hooks do nothing here, so subclasses supply the work.
 */
using XNode;
using UnityEngine;


namespace BigOS.Localization.DialogueSystem
{
    [NodeTint(51, 78, 109)]
    public class Thru : DialogueNode
    {
        [Input] public Empty enter;
        [Output] public Empty exit;

        public override DialogueNode GetNextDialogueNode() {
            return base.GetNextDialogueNode();
        }

        public virtual void PerformTask() {
        }

        public virtual void ReverseTask() {
        }
    }
}
