// The host's part that Unity plays for the project: loading the shipped assets from Assets/ and
// putting the localization objects of a scene together. Used by the example and by the tests.
using System.IO;
using System.Linq;
using BigOS.Localization;
using BigOS.Localization.DialogueSystem;
using Newtonsoft.Json;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// The AvailableLanguages asset, each language with its vocabulary branch, whose text asset is
    /// its file in Assets/Resources/Localization, and its dialogue data.
    /// </summary>
    public static AvailableLanguages LoadLanguages()
    {
        var languages = ScriptableObject.CreateInstance<AvailableLanguages>();
        JsonConvert.PopulateObject(File.ReadAllText("Assets/Config/AvailableLanguages.json"), languages);
        foreach (var language in languages.availableLanguages)
        {
            language.localizationBranch = ScriptableObject.CreateInstance<LanguageBranch>();
            language.localizationBranch.name = language.name;
            language.localizationBranch.associatedTextAsset = new TextAsset(File.ReadAllText("Assets/Resources/Localization/" + language.name + ".txt")) { name = language.name };
            language.dialogueBranch = ScriptableObject.CreateInstance<DialogueLanguageData>();
            language.dialogueBranch.name = language.name;
        }
        return languages;
    }

    /// <summary>
    /// The LocalizationTree asset: its source branch is the first language's, whose categories are
    /// named as in its file, and every branch is loaded from its text asset.
    /// </summary>
    public static LocalizationTree LoadVocabulary(AvailableLanguages languages)
    {
        var tree = ScriptableObject.CreateInstance<LocalizationTree>();
        tree.availableLanguages = languages;
        tree.sourceBranch = languages.availableLanguages[0].localizationBranch;
        tree.sourceBranch.categories = tree.sourceBranch.associatedTextAsset.text.Split('\n').Where(p => p.StartsWith("["))
            .Select(p => new EntryList { name = p.Trim('[', ']', '\r') }).ToList();
        foreach (var branch in tree.languageBranches) branch.parent = tree;
        tree.Load();
        return tree;
    }

    /// <summary>
    /// An inactive object holding the scene's cores, joined as the scene file joins them.
    /// </summary>
    public static GameObject BuildCores(AvailableLanguages languages, LocalizationTree tree, DTSGraph interlocutorsGraph)
    {
        var cores = new GameObject("Localization");
        cores.SetActive(false);
        var localizationCore = cores.AddComponent<LocalizationCore>();
        var vocabularyCore = cores.AddComponent<VocabularyCore>();
        cores.AddComponent<LocalizationReporterHolder>();
        var dialogueIDsSystem = cores.AddComponent<DialogueIDsSystem>();
        var dialogueCore = cores.AddComponent<DialogueCore>();
        localizationCore.availableLanguages = languages;
        localizationCore.vocabularyCore = vocabularyCore;
        localizationCore.dialogueCore = dialogueCore;
        vocabularyCore.mainLocalizationTree = tree;
        StandIn.SetField(vocabularyCore, "_localizationCore", localizationCore);
        dialogueIDsSystem.availableLanguages = languages;
        dialogueIDsSystem.dialogueCore = dialogueCore;
        dialogueIDsSystem.vocabularyCore = vocabularyCore;
        dialogueIDsSystem.source = ScriptableObject.CreateInstance<DialogueSource>();
        dialogueCore.AvailableLanguages = languages;
        dialogueCore.interlocutorsGraph = interlocutorsGraph;
        dialogueCore.directionsGraph = interlocutorsGraph;
        dialogueCore._graphCollector = ScriptableObject.CreateInstance<DTSGraphCollector>();
        return cores;
    }
}
