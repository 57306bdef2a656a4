/*
 * Tinted dialogue graph node storing editable multiline content plus an add string.
 */
using UnityEngine;
using BigOS.Localization.DialogueSystem;
using XNode;

// === DECORATORS ===

[Node.NodeTint(205, 0, 51)]
public class AddDecorator : DialogueNode
{
    [TextArea] public string content;
    public string add;
}
