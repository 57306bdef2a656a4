namespace BigOS.Localization
{
    using System.Collections.Generic;
    using UnityEngine;
#if UNITY_EDITOR
    using UnityEditor;
#endif


    [CreateAssetMenu(fileName = "DialogueSource", menuName = "Config/DialogueSource", order = 1)]
    public class DialogueSource : ScriptableObject
    {
        public string lastUpdate;
        // list of all lines that will be overwritten with every update / exported into database
        public List<DialLocEntry> sourceEntries;
        [ContextMenu("Debug Empty")]
        public void DebugEmptyEntreis()
        {
            int emptyEntreis = 0;
            foreach (var item in sourceEntries)
            {
                if (item.content.Length < 2)
                {
                    emptyEntreis++;
                }
            }
            Debug.Log("EmptyEntreis = " + emptyEntreis);
        }
    }
}
