/*
 * A Summary node with an integer index, which DTSGraph uses to sort and find labels, plus metadata
 * text.
 */
using XNode;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem
{
    [Node.NodeTintAttribute(161,74,8)]    [Node.NodeWidth(340)]
    public class DialogueLabel : Summary , ISerializationCallbackReceiver
    {
     
        public int index;
        public string metadata;
        
    }
}
