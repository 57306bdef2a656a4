namespace BigOS.Localization
{
    using UnityEngine;
#if UNITY_EDITOR
    using UnityEditor;
#endif
    using System.Collections.Generic;

    [CreateAssetMenu(fileName = "AvailableLanguages", menuName = "BigOS/Localization/AvailableLanguages", order = 1)]
    public class AvailableLanguages : ScriptableObject
    {
        public List<Language> availableLanguages;

        public List<LanguageBranch> GetLanguageBranches()
        {
            var newList = new List<LanguageBranch>();
            foreach (var lang in availableLanguages)
            {
                newList.Add(lang.localizationBranch);
            }
            return newList;
        }

        public List<DialogueLanguageData> GetDialogueBranches()
        {
            var newList = new List<DialogueLanguageData>();
            foreach (var lang in availableLanguages)
            {
                newList.Add(lang.dialogueBranch);
            }
            return newList;
        }

        public List<string> GetLanguageList()
        {
            var newList = new List<string>();
            foreach (var lang in availableLanguages)
            {
                newList.Add(lang.name);
            }
            return newList;
        }

        public void StoreAutoTranslatedDialogueForSpecificLanguage(Dictionary<string, string[,]> dialogueDictionary, int languageIndex, int extraction)
        {
            int storedResponses = 0;
            Debug.Log("StoreAutoTranslatedDialogueForSpecificLanguage " + languageIndex);
            var dialogueTranslation = availableLanguages[languageIndex].dialogueBranch;

            foreach (DialogueEntry entry in dialogueTranslation.translatedEntries)
            {
                foreach (var keyValue in dialogueDictionary)
                {
                    var u = entry.id;
                    var firstHalfOfKey = BigOS.Localization.IDHelper.ToUint(keyValue.Key);
                }
            }
            if (storedResponses > 0)
            {
                Debug.Log("stored responses = " + storedResponses + (storedResponses == 0 ? " Hey maybe you need to Generate Graph structure?" : ""));
            }
        }
    }
}
