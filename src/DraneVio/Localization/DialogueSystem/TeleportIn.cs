/*
 * Dialogue node with an input port and a teleport number; it has no logic.
 */
using XNode;
using UnityEngine;


namespace BigOS.Localization.DialogueSystem {
    [NodeTint(205, 0, 127)]
    public class TeleportIn : DialogueNode
    {

        [Input] public Empty enter;
        public int teleportId;

    }
}
