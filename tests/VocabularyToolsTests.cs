/*
 * Exercises saving, loading and reporting on the vocabulary text files. Files are written into the
 * working copy under Assets/Resources/Localization and read back as TextAssets through Reload, so
 * saving and loading can be checked as a round trip. The tests also pin down the file format: a
 * category name in brackets, a blank line, and then one "name = value" line for each entry.
 */
using System.IO;
using System.Linq;
using BigOS.Localization;
using UnityEngine;
using Xunit;

public class VocabularyToolsTests : SceneTest
{
    static TextAsset Reload(string name)
    {
        // Builds a TextAsset from a saved language file and gives it the file's name.
        return new TextAsset(File.ReadAllText("Assets/Resources/Localization/" + name + ".txt")) { name = name };
    }

    [Fact]
    public void J9_SaveWritesCategoryFilesThatLoadBack()
    {
        LoadCores();
        cores.SetActive(true);
        tree.languageBranches[1].categories[1].currentEntries[1].autoTranslation = "Zapisano";
        tree.languageBranches[0].categories[0].currentEntries[0].autoTranslation = "Start";

        // GlobalSave writes every language, and SaveSpecific writes Polish with its changed entry;
        // both branches are then pointed at the freshly written files.
        Core<LocalizationCore>().GlobalSave();
        tree.SaveSpecific("Polish");
        languages.availableLanguages[0].localizationBranch.associatedTextAsset = Reload("English");
        languages.availableLanguages[1].localizationBranch.associatedTextAsset = Reload("Polish");
        // Clearing the Polish categories makes GlobalLoad rebuild them from the file instead of
        // keeping the ones in memory.
        tree.languageBranches[1].categories = null;
        Core<LocalizationCore>().GlobalLoad();

        // Line endings are normalized so that the check holds whichever newline the writer used.
        Assert.StartsWith("[Menu]\n\nPlay = Start\n", File.ReadAllText("Assets/Resources/Localization/English.txt").Replace("\r", ""));
        Assert.Equal("Zapisano", tree.GetEntry(1, 1, 1));
        Assert.Equal(new[] { "Menu", "Messages" }, tree.languageBranches[1].categories.Select(p => p.name));
        // The Polish Menu category comes back with all 18 entries.
        Assert.Equal(18, tree.languageBranches[1].categories[0].currentEntries.Count);
    }

    [Fact]
    public void J9_ContinuationLinesJoinTheirEntryAndAnEmptyEntryStaysEmpty()
    {
        LoadCores();
        // Trace: "second line" has no equals sign, so it is joined to Intro with a newline; "Empty
        // =" gives an empty value and a log line; "end  " loses its trailing spaces; and "Loose
        // text", standing before any entry in Messages, becomes an entry with an empty name, which
        // pushes Welcome to index 1.
        tree.languageBranches[1].associatedTextAsset = new TextAsset("[Menu]\n\nIntro = First line\nsecond line\nEmpty =\nLast = end  \n\n[Messages]\n\nLoose text\nWelcome = Hi\n") { name = "Polish" };

        tree.LoadSingle(1);

        var entries = tree.languageBranches[1].categories[0].currentEntries;
        Assert.Equal(new[] { "Intro", "Empty", "Last" }, entries.Select(p => p.name));
        Assert.Equal(new[] { "First line\nsecond line", "", "end" }, entries.Select(p => p.autoTranslation));
        Assert.Contains("entry empty: Empty =", logs);
        Assert.Equal(new[] { ("", "Loose text"), ("Welcome", "Hi") }, tree.languageBranches[1].categories[1].currentEntries.Select(p => (p.name, p.autoTranslation)));
        Assert.Equal("Hi", tree.GetEntry(1, 1, 1));
    }

    [Fact]
    public void J9_BranchLoadsACustomFileWhenThereIsOne()
    {
        LoadCores();
        var polish = tree.languageBranches[1];
        polish.LoadFromTextFileMaybeDuringRuntimeInBuild();
        Assert.Equal("Graj", polish.GetString(0, 0));
        Directory.CreateDirectory(LanguageBranch.GetLocalizationFolder());
        // A file in the localization folder takes over from the built-in asset the next time the
        // branch loads.
        File.WriteAllText(LanguageBranch.GetLocalizationFolder() + "/Polish.txt", "[Menu]\n\nPlay = Zagraj\n\n[Messages]\n\nWelcome = Hej\n");

        polish.LoadFromTextFileMaybeDuringRuntimeInBuild();

        Assert.Equal("Zagraj", polish.GetString(0, 0));
        Assert.Equal("Hej", polish.GetString(1, 0));
    }

    [Fact]
    public void J10_AllLanguagesOfAnEntryFallBackPerBranch()
    {
        LoadCores();
        // Removing English entry 17 leaves that index missing in English only.
        tree.languageBranches[0].categories[0].currentEntries.RemoveAt(17);

        var all = tree.GetAllLanguagesOfEntryInCategory(0, 17);

        Assert.Equal(new[] { "English", "Polish" }, all.Select(p => p.language));
        // English is expected to fall back to "Play", the text of its entry 0, while Polish gives
        // its own entry 17.
        Assert.Equal(new[] { "Play", "Ultra" }, all.Select(p => p.currentEntry.autoTranslation));
        // Once English loses its Messages category, English is left out for category 1 rather than
        // falling back.
        tree.languageBranches[0].categories.RemoveAt(1);
        Assert.Equal(new[] { "Polish" }, tree.GetAllLanguagesOfEntryInCategory(1, 0).Select(p => p.language));
    }

    [Fact]
    public void J10_ReportsFindEmptyEntriesAndRepeatedNames()
    {
        LoadCores();
        // An empty string and a null both count as empty.
        tree.languageBranches[1].categories[0].currentEntries[3].autoTranslation = "";
        tree.languageBranches[1].categories[1].currentEntries[0].autoTranslation = null;

        var empty = tree.GetAllEmptyEntries();

        Assert.Equal(new[] { (0, 3), (1, 0) }, empty.Select(p => (p.categoryIndex, p.entryIndex)));
        Assert.All(empty, p => Assert.Equal("Polish", p.language));
        Assert.Contains(logs, p => p.StartsWith("Gathered ALL Empty Entries IN THE PROJECT\n2 Entries\nPolish Back"));
        // A null automatic translation is read back as an empty string.
        Assert.Equal("", tree.GetEntry(1, 1, 0));
        Assert.False(tree.AreNameRepetitionsInSouce());
        // Renaming a Messages entry to Play repeats a Menu name, and this counts as a repetition
        // across categories; the log reports it with index 1.
        tree.sourceBranch.categories[1].currentEntries[1].name = "Play";
        Assert.True(tree.AreNameRepetitionsInSouce());
        Assert.Contains("Name: Play with index: 1 already exist. Change the name to avoid export issues!", logs);
    }

    [Fact]
    public void J24_ListsOfBranchesNamesAndStrings()
    {
        LoadCores();
        // The legacy interlocutor asset is built in memory and lists the names of its entries.
        var legacy = ScriptableObject.CreateInstance<InterlocutorDataLegacy>();
        legacy.interlocutors.Add(new InterlocutorDataLegacy.InterlocutorEntry { name = "Ada" });

        Assert.Equal(new[] { "English", "Polish" }, languages.GetLanguageList());
        Assert.Equal(languages.availableLanguages.Select(p => p.localizationBranch), languages.GetLanguageBranches());
        Assert.Equal(languages.availableLanguages.Select(p => p.dialogueBranch), languages.GetDialogueBranches());
        Assert.Equal(new[] { "Ada" }, legacy.GetInterlocutrs());
        Assert.Equal(new[] { "Welcome", "Saved" }, tree.languageBranches[1].GetStringListOfCategory(1));
        // The names and values of the Polish Messages entries come back in entry order, and the
        // value list keeps placeholders such as {0} unformatted.
        Assert.Equal(new[] { "Witaj, {0}!", "Gra zapisana" }, tree.languageBranches[1].GetStringListOfCategoryValues(1));
    }
}
