/*
 * Serializable choice between two translation services, yandex and google.
 */
using System;
using DraneVio.Localization.DialogueSystem;
using UnityEngine;

[Serializable]
public enum TranslationEngine
{
    yandex, google
};
