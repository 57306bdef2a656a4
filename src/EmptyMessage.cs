/*
 * Dialogue message node with one enter input and one exit output; its serialization hooks do
 * nothing.
 */
using UnityEngine;
using XNode;
using BigOS.Localization.DialogueSystem;

// === MESSSAGES ===

[Node.NodeTint(153, 204, 255)]
public class EmptyMessage : DialogueIDNode, ISerializationCallbackReceiver
{
    [Input] public Empty enter;
    [Output] public Empty exit;

    public void OnBeforeSerialize() { }
    public void OnAfterDeserialize() { }
}
