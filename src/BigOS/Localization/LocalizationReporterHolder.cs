/*
 * Keeps lists of UI localization components that register themselves, and refreshes them when the
 * selected language changes. Components call a Report method to add themselves, and each such call
 * also prunes entries Unity reports as destroyed. Update compares
 * LocalizationCore.SelectedLanguage with the last value it saw each frame and, on a change, calls
 * SwitchLanguageInAllUI, which makes each reporter re-pull its text and each bool link refresh its
 * sign. Start also runs one refresh after a 0.1 s delay, and the negative execution order runs
 * this component's Start and Update before default-order scripts.
 */
using BigOS.SimpleJSON;
using UnityEngine;
using System.Collections.Generic;
using Medicine;
using BigOS.SaveSystem;
using System.Collections;

namespace BigOS.Localization
{
    [Register.Single]
    [DefaultExecutionOrder(-1)]
    public class LocalizationReporterHolder : MonoBehaviour
    {
        public List<LocalizationReporter> reporters;

        public List<BoolPersistenceLink> boolPersistenceLinks;
        public List<ImageBasedOnCurrentLanguage> imagesBasedOnCurrentLanguage;

        /// <summary>
        /// Resolved through the singleton lookup on every access rather than stored.
        /// </summary>
        [Inject.Single] public LocalizationCore localizationCore => RuntimeHelpers.Singleton<LocalizationCore>.GetInstance();

        /// <summary>
        /// Starts at 0, so when the selected language is already 0 at startup Update sees no
        /// change; the delayed refresh in LateStart covers that case.
        /// </summary>
        private int deltaLanguage = 0;

        void Start()
        {
            StartCoroutine(LateStart());
        }

        IEnumerator LateStart()
        {
            yield return new WaitForSeconds(0.1f);
            SwitchLanguageInAllUI();
        }


        public void ReportImageBasedOnLanguage(ImageBasedOnCurrentLanguage imageBased)
        {
            if (imagesBasedOnCurrentLanguage == null)
            {
                imagesBasedOnCurrentLanguage = new List<ImageBasedOnCurrentLanguage>();
            }

            imagesBasedOnCurrentLanguage.Add(imageBased);

            // Walks backwards so RemoveAt never shifts an index that is still to be visited;
            // Unity's == treats destroyed components as null.
            for (int i = imagesBasedOnCurrentLanguage.Count - 1; i >= 0; i--)
            {
                if (imagesBasedOnCurrentLanguage[i] == null)
                {
                    imagesBasedOnCurrentLanguage.RemoveAt(i);
                }
            }
        }

        public void ReportReporter(LocalizationReporter reporter)
        {
            if (reporters == null)
            {
                reporters = new List<LocalizationReporter>();
            }

            reporters.Add(reporter);

            reporters.TrimExcess();

            for (int i = reporters.Count - 1; i >= 0; i--)
            {
                if (reporters[i] == null)
                {
                    reporters.RemoveAt(i);
                }
            }
        }


        public void ReportBoolPersSwitch(BoolPersistenceLink boolPersistenceLink)
        {
            if (boolPersistenceLinks == null)
            {
                boolPersistenceLinks = new List<BoolPersistenceLink>();
            }

            boolPersistenceLinks.Add(boolPersistenceLink);

            boolPersistenceLinks.TrimExcess();

            for (int i = boolPersistenceLinks.Count - 1; i >= 0; i--)
            {
                if (boolPersistenceLinks[i] == null)
                {
                    boolPersistenceLinks.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Returns the text for the given category and entry indices in whatever language
        /// LocalizationCore currently has selected.
        /// </summary>
        public string GetTextOfSelectedLanguage(int category, int entry)
        {
            int language = 0;

            language = localizationCore.SelectedLanguage;

            return localizationCore.vocabularyCore.GetGlobalEntry(language, category, entry);
        }

        private void Update()
        {
            if (deltaLanguage != localizationCore.SelectedLanguage)
            {
                deltaLanguage = localizationCore.SelectedLanguage;
                SwitchLanguageInAllUI();
            }
        }


        public void SwitchLanguageInAllUI()
        {
            foreach (var item in reporters)
            {
                if (item != null) item.PassLocDataToText();
            }

            foreach (var item in boolPersistenceLinks)
            {
                if (item != null) item.RefreshSign();
            }
        }
    }
}
