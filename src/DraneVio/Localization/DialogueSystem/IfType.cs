/*
 * Enumerates two condition kinds, Persint and StoryProgress.
 */
using DraneVio.Localization.DialogueSystem;
using UnityEngine;

namespace DraneVio.Localization.DialogueSystem {
    public enum IfType {
        Persint,
        StoryProgress,
    }


}
