/*
 * A serializable language record; its position in AvailableLanguages is the number that
 * LocalizationCore stores as the selected language.
 */
namespace BigOS.Localization
{
    using System;

    [Serializable]
    public class Language : EnumGenParent
    {
        public int weight;
        public string googleCode;
        public string languageNameInTheNameOfTheLanguage;
        public LanguageBranch localizationBranch;
        public DialogueLanguageData dialogueBranch;
        public bool useSiliconMind;
        public bool nonLatinInterlocutorNames;
    }
}
