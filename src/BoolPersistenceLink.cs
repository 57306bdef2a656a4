/*
 * Connects a UI label to a persisted boolean switch. Awake reports the component to the
 * localization reporter holder. Start builds the PersBool from its key, registers it and sets the
 * label. Trigger flips the value and relabels, using vocabulary entries (0, 11) for true and (0,
 * 12) for false.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Medicine;
using BigOS.SaveSystem;
using BigOS.Localization;

public class BoolPersistenceLink : MonoBehaviour
{
    [SerializeField] string boolLinkString;
    [SerializeField] UnityEngine.UI.Text enableDisableText;

    [Header("Runtime")]
    [SerializeField] PersBool theBool;

    [Inject.Single] VocabularyCore _vocabularyCore => RuntimeHelpers.Singleton<VocabularyCore>.GetInstance();
    [Inject.Single] LocalizationReporterHolder _holder => RuntimeHelpers.Singleton<LocalizationReporterHolder>.GetInstance();

    void Start()
    {
        theBool = new PersBool( boolLinkString );
        // Passed by ref, so the manager can place a different instance in the field before
        // RefreshSign reads it.
        PersistenceManager.RegisterPers( ref theBool );
        RefreshSign();
    }
    void Update()
    {
    }
    public void Awake()
    {
        _holder.ReportBoolPersSwitch( this );
    }
    public void Trigger()
    {
        theBool.value = !theBool.value;
        RefreshSign();
    }
    public void RefreshSign()
    {
        // Returns quietly when called before Start has created theBool.
        if ( theBool == null ) return;
        string entry = theBool.value ? _vocabularyCore.GetEntry(0, 11) : _vocabularyCore.GetEntry(0, 12);
        enableDisableText.text = entry;
        Debug.Log( "Refreshed " + theBool.key + " with " + theBool.value );
    }
}
