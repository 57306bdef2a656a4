/*
 * Plain xNode node, not a DialogueNode, with an input and a teleport number.
 */
using XNode;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem
{
    [NodeTint(205, 0, 127)]
    public class TeleportOut : Node
    {
        public int teleportId;

        [Input] public Empty enter;
    }
}
