/*
 * Puts one localized vocabulary string into the UI Text on the same object. Each reporter stores a
 * category and, per category, an entry index. On Awake it clamps the category, registers with
 * LocalizationReporterHolder, and asks the holder for the selected language's text. Formatting and
 * resizing then run on that text.
 */
namespace BigOS.Localization
{
    using BigOS.Localization;
    using Medicine;
    using System.Linq;
    using UnityEngine.UI;
    using UnityEngine;

    public class LocalizationReporter : MonoBehaviour
    {
        /// <summary>
        /// One entry index per category, with up to 256 categories; only entries[category] is read.
        /// </summary>
        [HideInInspector] public int[] entries = new int[256];
        [HideInInspector] public int category = 0;
        [SerializeField] public string[] formattingData;
        public string currentTextStash;
        public bool formatActive = false;
        public ResizeUIElementToPreferredTextSize resizer;


        [Inject.Single] private LocalizationCore localizationCore => RuntimeHelpers.Singleton<LocalizationCore>.GetInstance();
        [Inject.Single] private VocabularyCore vocabularyCore => RuntimeHelpers.Singleton<VocabularyCore>.GetInstance();
        [Inject.Single] private LocalizationReporterHolder _localizationReporterHolder => RuntimeHelpers.Singleton<LocalizationReporterHolder>.GetInstance();

        private Text text;

        void Awake()
        {
            // Can be negative, can be higher than list of categories and there fore breaking the game on start
            MakeSureCategoryAndEntryIsWithinBounds();
            // Registration comes before the first text fill so the holder knows this reporter.
            _localizationReporterHolder.ReportReporter(this);
            text = GetComponent<Text>();
            PassLocDataToText();
        }

        public void SetCategoryEntry(int category, int entry)
        {
            this.category = category;
            // A category of 256 or more throws here, since entries has 256 slots.
            entries[category] = entry;
        }

        // Passes the localization text data selected in the Vocabulary Tree tab to toolbox text and toolbox Text
        public void PassLocDataToText()
        {
            if (text == null)
            {
                text = GetComponent<Text>();
            }
            if (text == null)
            {
                return;
            }
            // The unformatted text is kept in currentTextStash so FormatText can apply new data to
            // it again.
            var textOfLanguage = _localizationReporterHolder.GetTextOfSelectedLanguage(category, entries[category]);
            currentTextStash = textOfLanguage;
            text.text = textOfLanguage;
            if (formatActive)
            {
                FormatText();
            }

            if (resizer)
            {
                resizer.Fit();
            }
        }

        public void FormatText()
        {
            // Each element of formattingData fills one placeholder: "Score {0}" with ["5"] gives
            // "Score 5"; fewer elements than placeholders throws FormatException.
            text.text = string.Format(currentTextStash, formattingData);

            text.color = text.color;
        }


        [ContextMenu("debug")]
        public void debug()
        {
            text.text = "debug";
        }

        /// <summary>
        /// Clamps only category: with 10 categories, 12 becomes 9 and -3 becomes 0, and with none
        /// it becomes 0; entry indexes are not checked.
        /// </summary>
        public void MakeSureCategoryAndEntryIsWithinBounds()
        {
            if (category >= +vocabularyCore.GetListOfGlobalCategories().Count)
            {
                category = vocabularyCore.GetListOfGlobalCategories().Count - 1;
            }
            if (category < 0)
            {
                category = 0;
            }
        }
    }
}
