/*
 * Keeps a UI slider in sync with a stored float under entryName and labels it as a percent or a
 * quality name. Start registers the link with PersistenceManager, loads the stored value into the
 * slider and refreshes the label. SliderValueChanged then writes every later slider value back to
 * the link.
 */
namespace BigOS.SaveSystem
{
    using BigOS.Localization;
    using Medicine;
    using UnityEngine;
    using UnityEngine.UI;

    public class SliderPersistenceLink : MonoBehaviour
    {
        public string entryName;

        public enum Datatype { Int, Float }

        public enum DisplayType { None, Percent, Quality }
        public DisplayType displayType;

        [SerializeField] private Text textComponent;
        [SerializeField] private Slider slider;

        public bool playSoundAtSliderChange;
        
        bool hasStarted;

        [Header("Runtime")]
        private PersFloat storageManagerLink;

        [Inject.Single] VocabularyCore vocabularyCore => RuntimeHelpers.Singleton<VocabularyCore>.GetInstance();

        void Start()
        {
            Debug.Log("registering Pers in " + GetType().ToString() + " " + gameObject.name);
            storageManagerLink = new PersFloat(entryName);
            // The slider is set only after registration, so it shows the stored value.
            PersistenceManager.RegisterPers(ref storageManagerLink);
            hasStarted = true;
            slider.value = (float)storageManagerLink.value;
            // Runs once so the label matches the loaded value before any user change.
            SliderValueChanged();
        }

        void Awake()
        {
            // Creates an unregistered link so SliderValueChanged has a target before Start.
            storageManagerLink = new PersFloat(entryName);
        }

        void Update()
        {

        }

        [ContextMenu("Refersh")]
        public void SliderValueChanged()
        {
            // text updating for the UI
            if (displayType == DisplayType.Percent)
            {
                textComponent.text = global::StringUtils.FloatToPercent(slider.value);
            }
            if (displayType == DisplayType.Quality)
            {
                // Quality labels are read from the slider, so they show this change.
                var intQuality = LocalQualitySettings.ConvertFloatQualityToIntQuality(slider.value);
                // "XXX" stays for a quality outside 0 to 3.
                var textAssigned = "XXX";
                if (intQuality == 0)
                {
                    // Quality names come from vocabulary category 0, entries 14 to 17 for
                    // qualities 0 to 3.
                    textAssigned = vocabularyCore.GetEntry(0, 14);
                }
                else if (intQuality == 1)
                {
                    textAssigned = vocabularyCore.GetEntry(0, 15);
                }
                else if (intQuality == 2)
                {
                    textAssigned = vocabularyCore.GetEntry(0, 16);
                }
                else if (intQuality == 3)
                {
                    textAssigned = vocabularyCore.GetEntry(0, 17);
                }
                textComponent.text = textAssigned;
            }

            // Writes on every call, including the refresh from Start, which writes back the value
            // just loaded.
            storageManagerLink.value = slider.value;
        }
    }
}
