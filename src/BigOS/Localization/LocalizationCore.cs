namespace BigOS.Localization
{
    using System.Collections.Generic;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Linq;
    using UnityEngine.Events;
    using UnityEngine.Serialization;
    using BigOS.Localization.DialogueSystem;
    using BigOS.SaveSystem;

    // so that i remember to turn this thing on when the game starts....
    [DefaultExecutionOrder(-1)]
    [Medicine.Register.Single]
    public class LocalizationCore : MonoBehaviour
    {
        // used for triggering changes in some objects
        public UnityEvent performedAfterLanguageChange;
        /// <summary>
        /// The selected language index lives in persistent storage, not in the field below.
        /// </summary>
        public int SelectedLanguage
        {
            get { return PersistenceManager.GetInt("Language"); }
            set { PersistenceManager.SetInt("Language", value); }
        }

        /// <summary>
        /// Used by the editor property; runtime reads go through SelectedLanguage.
        /// </summary>
        public int selectedLanguage;

        public int SelectedLanguageEditor
        {
            get { return selectedLanguage; }
            set { selectedLanguage = value; }
        }

        int deltaLanguage;

        public AvailableLanguages availableLanguages;
        [FormerlySerializedAs("localizationTreeManager")]
        public VocabularyCore vocabularyCore;
        [FormerlySerializedAs("dialogueTreeSystem")]
        [SerializeField] public DialogueCore dialogueCore;

        void Start()
        {

        }

        void Update()
        {
            if (deltaLanguage != SelectedLanguage)
            {
                deltaLanguage = SelectedLanguage;
                performedAfterLanguageChange.Invoke();
            }
        }

        /// <summary>
        /// Registers the singleton and restores the language before other components need it.
        /// </summary>
        new void OnEnable()
        {
            Medicine.RuntimeHelpers.Singleton<LocalizationCore>.RegisterInstance(this);
            // PlayerPrefs seeds the persisted value, falling back to 0 when nothing is stored.
            SelectedLanguage = PlayerPrefs.GetInt("Language", 0);
            // An index past the end of the list drops back to the first language. A negative index
            // is not caught.
            if (SelectedLanguage > availableLanguages.availableLanguages.Count - 1) SelectedLanguage = 0;
            Debug.Log("Loaded Language from PlayerPrefs= " + availableLanguages.availableLanguages[SelectedLanguage].name);
        }

        // List of all languages in the game so it can be displayed on the UI
        public List<string> GetListOfLanguages()
        {
            var list = new List<string>();
            foreach (var lan in availableLanguages.availableLanguages)
            {
                list.Add(lan.name);
            }
            return list;
        }

        // used to create the UI with the amount of buttons for the amount of languages
        public int AmountOfLanguages()
        {
            return availableLanguages.availableLanguages.Count;
        }

        // what is the index number of the selected language
        public int WhatIsTheIndexOfLanguage(string lang)
        {
            return availableLanguages.availableLanguages.IndexOf(availableLanguages.availableLanguages.FirstOrDefault(p => p.name == lang));
        }

        // Finds the language by its name
        public Language GetLanguage(string name)
        {
            return availableLanguages.availableLanguages.FirstOrDefault(p => string.CompareOrdinal(name, p.name) == 0);
        }

        // List with all languages
        public List<Language> GetAllLanguages()
        {
            return availableLanguages.availableLanguages;
        }

        // Index number of the language in the list
        public int GetIndexOfLanguage(Language language)
        {
            return availableLanguages.availableLanguages.IndexOf(language);
        }

        public string GiveMeLanguageNameInTheNameOfTheLanguage(int numberOfLanguage)
        {
            return availableLanguages.availableLanguages[numberOfLanguage].languageNameInTheNameOfTheLanguage;
        }

        public void GlobalSave()
        {
            vocabularyCore.GlobalSave();
        }
        public void GlobalLoad()
        {
            vocabularyCore.GlobalLoad();
        }
        void OnDisable()
        {
            Medicine.RuntimeHelpers.Singleton<LocalizationCore>.UnregisterInstance(this);
        }
    }
}
