/*
 * Swaps the sprite of a UI Image for the one that matches the selected language, once, shortly
 * after the scene starts. The sprite found at Awake is kept as the fallback for languages with no
 * sprite of their own.
 */
namespace BigOS.Localization
{
    using BigOS.Localization;
    using System.Collections.Generic;
    using Medicine;
    using UnityEngine;

    public class ImageBasedOnCurrentLanguage : MonoBehaviour
    {
        [SerializeField] private List<Sprite> spritesToSubstitute;
        bool substituted;

        public Sprite engSprite;

        public UnityEngine.UI.Image image;

        [Inject.Single] private LocalizationReporterHolder _localizationReporterHolder => RuntimeHelpers.Singleton<LocalizationReporterHolder>.GetInstance();
        [Inject.Single] private LocalizationCore _localizationCore => RuntimeHelpers.Singleton<LocalizationCore>.GetInstance();

        void Awake()
        {
            image = GetComponent<UnityEngine.UI.Image>();
            engSprite = image.sprite;
            // Registers with LocalizationReporterHolder so the holder can reach this image.
            _localizationReporterHolder.ReportImageBasedOnLanguage(this);
        }
        void Start()
        {
            // Check runs a tenth of a second after Start rather than at once.
            Invoke("Check", 0.1f);
        }

        // just check when the game starts and never again
        public void Check()
        {
            Debug.Log("substituting texture in object " + gameObject.name + " with language number " + _localizationCore.SelectedLanguage);
            // The list is indexed by the selected language; an empty slot falls back to engSprite,
            // and an index past the list end throws.
            if (spritesToSubstitute[_localizationCore.SelectedLanguage])
            {
                image.sprite = spritesToSubstitute[_localizationCore.SelectedLanguage];
            }
            else
            {
                image.sprite = engSprite;
            }
        }

        void Update()
        {
        }
    }
}
