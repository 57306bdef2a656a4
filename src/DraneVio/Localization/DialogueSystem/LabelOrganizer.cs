/*
 * Empty node type; only its editor tint and width are set here.
 */
using UnityEngine;
using XNode;

namespace BigOS.Localization.DialogueSystem {
    [NodeTint(10, 0, 45)]
    [NodeWidth(400)]
    public class LabelOrganizer : DialogueNode {
    }
}
