namespace BigOS.Localization
{
    using System.Collections.Generic;
    using Medicine;
    using System.Linq;
    using UnityEngine;
#if UNITY_EDITOR
    using UnityEditor;
#endif

    // so that i remember to turn this thing on when the game starts....
    [DefaultExecutionOrder(-1)]
    [Register.Single]
    public class AutoTranslationManager : MonoBehaviour
    {
        public TranslationEngine translationEngine;
        int deltaLanguage;

        [Inject.Single] private LocalizationCore LocalizationCore => RuntimeHelpers.Singleton<LocalizationCore>.GetInstance();
        [Inject.Single] private Translate Translate { get; }

        void Awake()
        {

        }
        void OnEnable()
        {
            RuntimeHelpers.Singleton<AutoTranslationManager>.RegisterInstance(this);
        }

        void Start()
        {

        }

        // List of all languages in the game so it can be displayed on the UI
        public List<string> GetListOfLanguages()
        {
            var list = new List<string>();
            foreach (var lan in LocalizationCore.availableLanguages.availableLanguages)
            {
                list.Add(lan.name);
            }
            return list;
        }
        void Update()
        {

        }

        // used to create the UI with the amount of buttons for the amount of languages
        public int AmountOfLanguages()
        {
            return LocalizationCore.availableLanguages.availableLanguages.Count;
        }

        // what is the index number of the selected language
        public int WhatIsTheIndexOfLanguage(string lang)
        {
            return LocalizationCore.availableLanguages.availableLanguages.IndexOf(LocalizationCore.availableLanguages.availableLanguages.FirstOrDefault(p => p.name == lang));
        }

        // Finds the language by its name
        public Language GetLanguage(string name)
        {
            return LocalizationCore.availableLanguages.availableLanguages.FirstOrDefault(p => string.CompareOrdinal(name, p.name) == 0);
        }

        // List with all languages
        public List<Language> GetAllLanguages()
        {
            return LocalizationCore.availableLanguages.availableLanguages;
        }

        // Index number of the language in the list
        public int GetIndexOfLanguage(Language language)
        {
            return LocalizationCore.availableLanguages.availableLanguages.IndexOf(language);
        }

        void OnDisable()
        {
            RuntimeHelpers.Singleton<AutoTranslationManager>.UnregisterInstance(this);
        }
    }
}
