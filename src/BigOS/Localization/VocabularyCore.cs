/*
 * Reads localized strings from a LocalizationTree. The source branch supplies category and entry
 * names, and each language branch holds the strings at
 * languageBranches[language].categories[category].currentEntries[entry]. The language is either
 * passed in or taken from _localizationCore.SelectedLanguage, and saving and loading are handed to
 * the tree.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Medicine;
using BigOS.Localization.DialogueSystem;

namespace BigOS.Localization
{
    [Register.Single]
    [DefaultExecutionOrder(-1)]
    public class VocabularyCore : MonoBehaviour
    {

        [SerializeField]
        public LocalizationTree mainLocalizationTree;

        [SerializeField]
        private LocalizationCore _localizationCore;

        /// <summary>
        /// Uses the language number both as the branch and as the entry index. For example,
        /// language 2 with category 5 reads entry 2 of category 5 in branch 2, so that category
        /// must list languages in branch order.
        /// </summary>
        public string GiveMeLanguageNameInTheNameOfTheLanguage(int numberOfLanguage, int numberOfLanguageCategory){


            return mainLocalizationTree.languageBranches[numberOfLanguage].categories[numberOfLanguageCategory].currentEntries[numberOfLanguage].GetString();

        }

        public void GlobalSave()
        {
            mainLocalizationTree.Save();
        }

        public void GlobalLoad()
        {
            mainLocalizationTree.Load();
        }

        #region General
        public string GetGlobalEntry(int language, int category, int entry)
        {

            // The category count is checked against the source branch while the lookup uses a
            // language branch, so both need the same categories. Both checks only log, and the
            // lookup below still runs with the same indices.
            if(category >= mainLocalizationTree.sourceBranch.categories.Count){
                Debug.LogError("Localization: GetEntry error: " + language + " " + category);
                    
            }
            if(entry >= mainLocalizationTree.languageBranches[language].categories[category].currentEntries.Count){
                Debug.LogError("Localization: GetEntry error: " + language + " " + category + " " + entry);
            }
                    



            return mainLocalizationTree.languageBranches[language].categories[category].currentEntries[entry].GetString();



        }

        /// <summary>
        /// Same lookup as GetGlobalEntry, with the language taken from the currently selected one.
        /// </summary>
        public string GetEntry(int category, int entry){

            return GetGlobalEntry(_localizationCore.SelectedLanguage, category, entry);


        }

        public List<string> GetListOfGlobalCategories()
        {
            List<string> returnvalue = new List<string>();
            // Names come from the source branch, so a list index here matches the category index
            // used by GetGlobalEntry.
            foreach(EntryList el in mainLocalizationTree.sourceBranch.categories)
            {
                returnvalue.Add(el.name);
            }
            return returnvalue;
        }

        /// <summary>
        /// inCategory is used directly as an index, so it must be below the source branch's
        /// category count.
        /// </summary>
        public List<string> GetListOfGlobalEntries(int inCategory)
        {
            List<string> returnvalue = new List<string>();
            foreach(CurrentEntry el in mainLocalizationTree.sourceBranch.categories[inCategory].currentEntries)
            {
                returnvalue.Add(el.name);
            }
            return returnvalue;
        }

        public LanguageBranch GetSourceBranch()
        {
            return mainLocalizationTree.sourceBranch;
        }

        public LanguageBranch GetLanguageBranch(int language)
        {
            return mainLocalizationTree.languageBranches[language];
        }

        /// <summary>
        /// Overload that picks the branch for the currently selected language.
        /// </summary>
        public LanguageBranch GetLanguageBranch()
        {
            return mainLocalizationTree.languageBranches[_localizationCore.SelectedLanguage];
        }
        #endregion
    }
}
