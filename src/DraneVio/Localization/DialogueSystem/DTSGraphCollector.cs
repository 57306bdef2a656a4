/*
 * A Unity asset, created from the editor's Create menu, that holds a plain list of DTSGraph
 * references.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem {
    [CreateAssetMenu(fileName = "DTSGraphCollector", menuName = "DraneVio/Localization/DTSGraphCollector", order = 1)]
    public class DTSGraphCollector : ScriptableObject
    {
        public List<DTSGraph> graphs;
        
    }
}
