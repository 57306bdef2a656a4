/*
 * A dialogue graph node pairing an audio clip with free-form metadata text.
 */
using UnityEngine;
using XNode;

namespace BigOS.Localization.DialogueSystem
{
    [Node.NodeTint(66, 135, 245)]
    [Node.NodeWidth(400)]
    public class AudioNode : DialogueNode
    {
        public AudioClip clip;
        public string metadata;
    }
}
