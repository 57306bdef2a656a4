/*
 * Empty node type; only its editor tint and width are set here.
 */
using UnityEngine;
using XNode;

namespace BigOS.Localization.DialogueSystem {
    [NodeTint(59, 6, 145)]
    [NodeWidth(300)]
    public class LabelList : DialogueNode {
    }
}
