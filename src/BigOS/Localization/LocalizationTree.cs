/*
 * Holds localization data as a ScriptableObject: a source branch plus one LanguageBranch per
 * language from availableLanguages, each a list of categories of named entries addressed by
 * category and entry index. It answers index-based queries, writes each branch to a text file of
 * "[category]" headers and "name = text" lines under saveFolderName, and parses branches back from
 * their TextAssets. It also exchanges a table with Google Sheets through Drive: each Drive call
 * subscribes HandleDriveResponse to Drive.responseCallback, which ignores responses for other
 * tables and unsubscribes after one for tableName. Load names rebuilt categories after the source
 * branch's categories by position, so files must keep the source's category order.
 */
using Medicine;
using BigOS.GoogleFairy;
using UnityEngine;
using BigOS.SimpleJSON;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System;
using System.IO;


namespace BigOS.Localization
{
    [CreateAssetMenu(fileName = "LocalizationTree", menuName = "BigOS/Localization/LocalizationTree", order = 1)]
    public class LocalizationTree : ScriptableObject
    {
        [SerializeField] string saveFolderName = "Assets/Resources/Localization/";
        [SerializeField] string nameOfCategoriesEnum = "LocalizationCategoriesEnum";
        /// <summary>
        /// Evaluated through availableLanguages on every access, including each use inside the
        /// loops below.
        /// </summary>
        public List<LanguageBranch> languageBranches => availableLanguages.GetLanguageBranches();

        [HideInInspector] public int[] currentEntries = new int[256];

        [Header("Category Setup")]
        [Header("Tree")]
        public LanguageBranch sourceBranch;
        public AvailableLanguages availableLanguages;

        [Header("Settings")]
        [SerializeField] bool enableEnumGen;
        [SerializeField] bool enableOnlyCategoriesEnumGen = false;

        [Inject.Single] AutoTranslationManager AutoTranslationManager { get; }
        [Inject.Single] GoogleFairyCore googleFairyCore => RuntimeHelpers.Singleton<GoogleFairyCore>.GetInstance();
        [Inject.Single] LocalizationCore LocalizationCore { get; }

        [Header("TranslationEngine")]
        [SerializeField] string tableName;

        [HideInInspector] public int currentCategory;

        /// <summary>
        /// Names come back in sourceBranch order, so a name's position in this list is its category
        /// index.
        /// </summary>
        public List<string> GetListOfCategories()
        {
            List<string> categories = new List<string>();

            foreach (var item in sourceBranch.categories)
            {
                categories.Add(item.name);
            }

            return categories;
        }

        /// <summary>
        /// Returns null when there is no source branch or category list, an empty list when there
        /// are no categories, and throws for an inCategory outside the list.
        /// </summary>
        public List<string> GetListOfEntries(int inCategory)
        {
            if (sourceBranch == null || sourceBranch.categories == null)
            {
                return default;
            }

            List<string> entries = new List<string>();

            if (sourceBranch.categories != null)
                if (sourceBranch.categories.Count != 0)
                    foreach (var item in sourceBranch.categories[inCategory].currentEntries)
                    {
                        entries.Add(item.name);
                    }

            return entries;
        }
        /// <summary>
        /// Same rules as GetListOfEntries, but returns the CurrentEntry objects themselves, so
        /// changing one changes the source branch.
        /// </summary>
        public List<CurrentEntry> GetSourceEntriesByCategory(int inCategory)
        {
            if (sourceBranch == null || sourceBranch.categories == null)
            {
                return default;
            }

            List<CurrentEntry> entries = new List<CurrentEntry>();

            if (sourceBranch.categories != null)
                if (sourceBranch.categories.Count != 0)
                    foreach (var item in sourceBranch.categories[inCategory].currentEntries)
                    {
                        entries.Add(item);
                    }

            return entries;
        }

        /// <summary>
        /// Pairs each language name with its entry at the same category and entry index. Branches
        /// with no categories, a null first category, or too few categories, are skipped.
        /// </summary>
        public List<CurrentEntryWrapper> GetAllLanguagesOfEntryInCategory(int categiryNr, int entryNr)
        {
            List<CurrentEntryWrapper> data = new List<CurrentEntryWrapper>();

            if (languageBranches != null)
            {
                foreach (var item in languageBranches)
                {
                    if (item != null)
                        if (item.categories != null)
                            if (item.categories.Count != 0)
                                if (item.categories[0] != null)
                                {
                                    CurrentEntryWrapper wrapper = new CurrentEntryWrapper();
                                    wrapper.language = item.name;

                                    if (item == null) Debug.LogError(1);
                                    if (item.categories == null) Debug.LogError(2);
                                    // A category index beyond this branch's category count logs
                                    // and skips only this language.
                                    if (categiryNr >= item.categories.Count) { Debug.LogError($"dddd {categiryNr} / {item.categories.Count} name {(item).name}"); continue; }
                                    if (item.categories[categiryNr].currentEntries == null) Debug.LogError($"dddd-- {categiryNr}");
                                    // A branch too short for entryNr falls back to its entry 0;
                                    // the branches that follow still read entryNr.
                                    int branchEntryNr = entryNr;
                                    if (entryNr >= item.categories[categiryNr].currentEntries.Count)
                                    {
                                        branchEntryNr = 0;
                                    }

                                    // After the fallback above, an entry index can only fail here
                                    // when the category has no entries: with entryNr 5 and 3
                                    // entries entry 0 is read, with 0 entries the language is
                                    // logged and skipped.
                                    if (item == null || item.categories == null || categiryNr >= item.categories.Count || branchEntryNr >= item.categories[categiryNr].currentEntries.Count)
                                    {
                                        Debug.LogError($" could not find localization entry for all languages in category: {categiryNr} / {item.categories.Count} {branchEntryNr} / {item.categories[categiryNr].currentEntries.Count} in language {item.name}");
                                        continue;
                                    }

                                    wrapper.currentEntry = item.categories[categiryNr].currentEntries[branchEntryNr];

                                    data.Add(wrapper);
                                }
                }
            }

            return data;
        }

        /// <summary>
        /// For each language branch, walks the source branch's category and entry counts and
        /// collects every entry whose autoTranslation is null or empty, with its language and
        /// indices. Each branch must have at least as many categories, and entries per category, as
        /// the source; a shorter one throws at the index lookup.
        /// </summary>
        public List<CurrentEntryWrapper> GetAllEmptyEntries()
        {
            List<CurrentEntryWrapper> result = new List<CurrentEntryWrapper>();

            foreach (var item in languageBranches)
            {
                for (int category = 0; category < sourceBranch.categories.Count; category++)
                {
                    int entriesTotal = sourceBranch.categories[category].currentEntries.Count;
                    for (int entry = 0; entry < entriesTotal; entry++)
                    {
                        if (item != null)
                            if (item.categories != null)
                                if (item.categories.Count != 0)
                                {
                                    var isTranslationSet = true;

                                    var entryValue = item.categories[category].currentEntries[entry];

                                    if (entryValue.autoTranslation == null || entryValue.autoTranslation.Length == 0)
                                    {
                                        isTranslationSet = false;
                                    }


                                    if (!isTranslationSet)
                                    {
                                        CurrentEntryWrapper wrapper = new CurrentEntryWrapper();
                                        wrapper.language = item.name;
                                        wrapper.currentEntry = item.categories[category].currentEntries[entry];
                                        wrapper.categoryIndex = category;
                                        wrapper.entryIndex = entry;
                                        result.Add(wrapper);
                                    }
                                }
                    }
                }
            }

            // The gathered list is logged as a single console message before it is returned.
            LogReportOnGatheredEntryWrappers(result, "Gathered ALL Empty Entries IN THE PROJECT");

            return result;
        }

        public void TranslateAllEmptyEntriesInTheProject()
        {
        }

        public void JustCopySourceToEnglishEntriesInTheProject()
        {
        }


        /// <summary>
        /// An empty list logs only a marker line. Otherwise one message is built from the
        /// description, the count, a "language name" line per wrapper and a closing END, joined
        /// with Environment.NewLine.
        /// </summary>
        public static void LogReportOnGatheredEntryWrappers(List<CurrentEntryWrapper> wrappers, string description)
        {
            if (wrappers.Count == 0)
            {
                Debug.Log("---NOTHING FOUND---");
                return;
            }

            List<string> reportup = new List<string>();
            reportup.Add(description);
            reportup.Add($"{wrappers.Count.ToString()} Entries");

            foreach (var wrapper in wrappers)
            {
                reportup.Add($"{wrapper.language} {wrapper.currentEntry.name}");
            }

            reportup.Add("");
            reportup.Add("END");

            reportup.Add("");

            Debug.Log(string.Join(Environment.NewLine, reportup.ToArray()));
        }

        /// <summary>
        /// The bounds checks only log, so an out-of-range index still throws at the next lookup.
        /// Returns autoTranslation, never humanTranslation, with null mapped to "".
        /// </summary>
        public string GetEntry(int language, int category, int entry)
        {
            if (language >= languageBranches.Count)
            {
                Debug.LogError("Localization: GetEntry error: " + language);
            }

            if (category >= languageBranches[language].categories.Count)
            {
                Debug.LogError("Localization: GetEntry error: " + language + " " + category);
            }

            if (entry >= languageBranches[language].categories[category].currentEntries.Count)
            {
                Debug.LogError("Localization: GetEntry error: " + language + " " + category + " " + entry);
            }

            if (languageBranches[language].categories[category].currentEntries[entry].autoTranslation == null)
            {
                return "";
            }

            return languageBranches[language].categories[category].currentEntries[entry].autoTranslation;
        }


        /// <summary>
        /// Names must be unique across all source categories, not only within one: "Title" in
        /// category 0 and again in category 2 returns true at the second one, logging its position
        /// within its own category.
        /// </summary>
        public bool AreNameRepetitionsInSouce()
        {
            var categories = GetListOfCategories();

            List<string> overall = new List<string>();

            foreach (string categ in categories)
            {
                int category = categories.IndexOf(categ);
                int entry = 0;
                foreach (var item in GetSourceEntriesByCategory(category))
                {
                    if (overall.Contains(item.name))
                    {
                        Debug.LogError($"Name: {item.name} with index: {entry} already exist. Change the name to avoid export issues!");
                        return true;
                    }

                    overall.Add(item.name);
                    entry++;
                }
            }

            return false;
        }

        [ContextMenu("Fill Missing")]
        public void FillMissingAndTrimUnusedEntries(bool fillSubcategories)
        {
        }

        public void Propagate(bool dialogues, bool translate)
        {
        }

        /// <summary>
        /// Sends a header row for tableName: three fixed columns, then one per language in
        /// languageBranches order, so two languages give five columns.
        /// </summary>
        public void UpdateLanguages()
        {
            Debug.Log("UpdateLanguages");

            // Every call adds another subscription, and each response for tableName removes only
            // one.
            Drive.responseCallback += HandleDriveResponse;
            
            int languagesCount = languageBranches.Count;

            string[] language = new string[languagesCount + 3];
            language[0] = "Category";
            language[1] = "Name";
            language[2] = "Source";

            for (int i = 0; i < languagesCount; i++)
            {
                language[i + 3] = languageBranches[i].name.ToString();
            }

            Drive.UpdateColumns(language, tableName, false);
        }

        /// <summary>
        /// Collects Category, Name and Source rows from the source branch, skipping entries flagged
        /// disableForHumanTranslation, and counts their words and characters. The rows are
        /// serialized with Newtonsoft.Json, passed through BraveNewJson.FormatForCloud and sent
        /// with the spreadsheet id from the GoogleFairyCore connection.
        /// </summary>
        public void Export()
        {
            Debug.Log("Google sheets export");
            Drive.responseCallback += HandleDriveResponse;

            List<LocalizationCloudEntry> localizationCloudEntries = new List<LocalizationCloudEntry>();

            List<string> categories = GetListOfCategories();

            int exportedWords = 0;
            int exportedCharacters = 0;

            foreach (var cat in categories)
            {
                Debug.Log($"Category Name: {cat}");
                foreach (var entry in GetSourceEntriesByCategory(categories.IndexOf(cat)))
                {
                    Debug.Log(entry.name);
                    if (entry.disableForHumanTranslation)
                    {
                        continue;
                    }

                    // Counts words by single spaces, so "Hello  world" counts as 3. A null text counts
                    // as empty, as in GetEntry.
                    var sourceText = entry.autoTranslation ?? "";
                    var word = sourceText.Split(' ');

                    // "Hello world" adds 2 words and 11 characters.
                    exportedWords += word.Length;
                    exportedCharacters += sourceText.Length;

                    var current = new LocalizationCloudEntry();
                    current.Category = cat;
                    current.Name = entry.name;
                    // Source keeps a null text as null; only the counts above treat it as "".
                    current.Source = entry.autoTranslation;

                    localizationCloudEntries.Add(current);
                }
            }

            var JSonExport = Newtonsoft.Json.JsonConvert.SerializeObject(localizationCloudEntries);

            BraveNewJson.FormatForCloud(ref JSonExport);

            Debug.Log(JSonExport);

            Drive.UpdateLocalization(exportedWords, exportedCharacters, JSonExport, tableName, googleFairyCore.driveConnectionLocalization.connectionData.spreadsheetId, false);
        }

        /// <summary>
        /// Uses the same header layout as UpdateLanguages, but passes it to Drive.CreateTable.
        /// </summary>
        public void CreateSpreadsheet()
        {
            Debug.Log("CreateSpreadsheet");
            Drive.responseCallback += HandleDriveResponse;

            int languagesCount = languageBranches.Count;

            string[] language = new string[languagesCount + 3];
            language[0] = "Category";
            language[1] = "Name";
            language[2] = "Source";

            for (int i = 0; i < languagesCount; i++)
            {
                language[i + 3] = languageBranches[i].name.ToString();
            }

            Drive.CreateTable(language, tableName, false);
        }

        /// <summary>
        /// The table arrives later through HandleDriveResponse, which hands it to
        /// StoreHumanTranslation.
        /// </summary>
        public void Import()
        {
            Debug.Log("Google sheets import");
            Drive.responseCallback += HandleDriveResponse;

            Drive.GetTable(tableName, googleFairyCore.driveConnectionLocalization.connectionData.spreadsheetId, false);
        }

        void HandleDriveResponse(Drive.DataContainer dataContainer)
        {
            // Responses for other tables return early and keep this subscription in place.
            if (dataContainer.objType != tableName)
            {
                return;
            }

            // Other query types for this table are not parsed but still end the subscription
            // below.
            if (dataContainer.QueryType == Drive.QueryType.GetTable)
            {
                string JSONTemplate = dataContainer.payload;
                Debug.Log("Data from Google Drive received.");
                Debug.Log(JSONTemplate);

                var parsedJSon = JSON.Parse(JSONTemplate);

                StoreHumanTranslation(parsedJSon);

                Debug.Log("Human translations imported");
            }

            Drive.responseCallback -= HandleDriveResponse;
        }

        /// <summary>
        /// Column keys are read from the first row; from index 3 on they are language names,
        /// matching the header layout Category, Name, Source, languages. For each branch whose name
        /// equals one of those keys, each of its entries is matched against every row by column 1.
        /// With columns Category, Name, Source, English, German, the branch "German" reads column
        /// 4.
        /// </summary>
        private void StoreHumanTranslation(JSONNode parsedJSon)
        {
            List<string> languages = new List<string>();

            int i = 0;
            // Only the first row is read for its keys; the loop breaks after it.
            foreach (var item in parsedJSon)
            {
                if (i == 0)
                {
                    foreach (var PreferredLanguages in JSON.Parse(item.Value.ToString()))
                    {
                        languages.Add(PreferredLanguages.Key);
                    }
                    break;
                }
            }

            foreach (var tree in languageBranches)
            {
                for (int l = 3; l < languages.Count; l++)
                {
                    if (string.Compare(tree.name, languages[l]) == 0)
                    {
                        foreach (var entryList in tree.categories)
                        {
                            foreach (var entry in entryList.currentEntries)
                            {
                                foreach (var item in parsedJSon)
                                {
                                    if (string.Compare(entry.name, item.Value[1]) == 0)
                                    {
                                        // The marker in column 2 flags the entry instead of
                                        // storing a text, and leaves any earlier humanTranslation
                                        // as it was.
                                        if (string.Compare(item.Value[2], "Disabled for translation") == 0)
                                        {
                                            entry.disableForHumanTranslation = true;
                                        }
                                        else
                                        {
                                            entry.humanTranslation = item.Value[l];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Writes each branch to saveFolderName plus its TextAsset name and ".txt"; a branch with
        /// no TextAsset is written to the relative path "unused".
        /// </summary>
        public void Save()
        {
            Presave();

            foreach (var tree in languageBranches)
            {
                string path = "unused";

                if (tree.associatedTextAsset != null)
                {
                    path = Path.Combine(saveFolderName, tree.associatedTextAsset.name) + ".txt";
                }

                if (tree.associatedTextAsset)
                {
                    Debug.Log("tree: " + tree.name + "  " + path);
                }

                SaveLocalizationFile(tree, path);
            }
        }

        /// <summary>
        /// Creates saveFolderName when it is missing, so the StreamWriter in SaveLocalizationFile
        /// can open files inside it.
        /// </summary>
        public void Presave()
        {
            if (!Directory.Exists(saveFolderName))
            {
                Directory.CreateDirectory(saveFolderName);
                Debug.Log("Created Directory: " + saveFolderName);
            }
        }

        /// <summary>
        /// The language must equal a branch's TextAsset name exactly (ordinal comparison). With no
        /// match, tick is -1 and the branch lookup throws.
        /// </summary>
        public void SaveSpecific(string languege)
        {
            int tick = languageBranches.IndexOf(languageBranches.FirstOrDefault(p => string.CompareOrdinal(p.associatedTextAsset.name, languege) == 0));

            Presave();

            string path = Path.Combine(saveFolderName, languege) + ".txt";

            Debug.Log($"tree: {languege}  {path} index: {tick}, current trees count: {languageBranches.Count}");

            SaveLocalizationFile(languageBranches[tick], path);
        }

        public void SaveSpecificToHeldTextAsset(LanguageBranch languageBranch)
        {
        }

        /// <summary>
        /// Writes "[name]" and a blank line per category, then one "name = text" line per entry,
        /// then a blank line, replacing any existing file at genPath. Text continuation lines
        /// without '=' are read back by GetEnumAndValue as part of the same entry.
        /// </summary>
        public void SaveLocalizationFile(LanguageBranch currentTree, string genPath)
        {
            using (StreamWriter writer = new StreamWriter(genPath))
            {
                foreach (var item in currentTree.categories)
                {
                    var catPattern = "[{0}]";

                    writer.WriteLine(string.Format(catPattern, item.name));
                    writer.WriteLine("");
                    foreach (var ent in item.currentEntries)
                    {
                        writer.WriteLine(ent.name + " = " + ent.autoTranslation);
                    }

                    writer.WriteLine("");
                }
            }
        }

        /// <summary>
        /// Rebuilds every branch from its own TextAsset, in languageBranches order.
        /// </summary>
        public void Load()
        {
            for (int i = 0; i < languageBranches.Count; i++)
            {
                LoadSingle(i);
            }
        }

        /// <summary>
        /// Reads from the branch's TextAsset, not from a file path. Its lines are split on '\n',
        /// lines under 2 characters are dropped, and the parsed categories replace the branch's
        /// categories.
        /// </summary>
        public void LoadSingle(int i)
        {
            string path = Path.Combine(saveFolderName, languageBranches[i].associatedTextAsset.name) + ".txt";

            List<string> List = LocalizationUtils.GetRawStringListFromLocFile(languageBranches[i].associatedTextAsset);

            LocalizationUtils.RemoveEmptyEntriesInStringList(ref List);

            LocalizationUtils.PharseForLocalizationBranch(List, out languageBranches[i].categories, sourceBranch.categories);
        }
    }
}
