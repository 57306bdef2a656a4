/*
 * Asset that holds a list of dialogue graphs and can be created from the Config menu.
 */
using System.Collections.Generic;
using UnityEngine;
using BigOS.SaveSystem;
using DialogueSystem = BigOS.Localization.DialogueSystem;

[CreateAssetMenu(fileName = "DialogueCollection", menuName = "Config/DialogueCollection", order = 1)]
public class DialogueCollection : ScriptableObject
{
    public List<DialogueSystem.DTSGraph> graphs;
}
