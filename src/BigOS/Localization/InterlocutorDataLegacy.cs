namespace BigOS.Localization
{
    using UnityEngine;
#if UNITY_EDITOR
    using UnityEditor;
#endif
    using System.Collections.Generic;

    [CreateAssetMenu(fileName = "InterlocutorData", menuName = "Localization/InterlocutorData", order = 1)]
    public class InterlocutorDataLegacy : ScriptableObject
    {
        [System.Serializable]
        public class InterlocutorEntry : EnumGenParent { }
        public List<InterlocutorEntry> interlocutors;
        public Sprite miniaturePortrait;

        public List<string> GetInterlocutrs()
        {
            var list = new List<string>();
            foreach (var t in interlocutors)
            {
                list.Add(t.name);
            }
            return list;
        }
    }
}
