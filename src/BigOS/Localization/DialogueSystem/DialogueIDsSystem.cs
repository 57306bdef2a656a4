/*
 * Keeps the dialogue localization data: a source list of original lines, per-language translated
 * entries reached through availableLanguages, and a static id registry built from dialogue graph
 * nodes. Lookups resolve text by id and language index, preferring fixed, then human, then auto
 * translation, then the source content. Export methods serialize the source entries, with
 * translations for one sheet, to JSON and push them to a spreadsheet through GoogleFairy.Drive.
 * Import and date-check methods subscribe HandleDriveResponse before each request, and that
 * handler writes the returned rows back into the translated entries. Graph-walking methods rebuild
 * the source list and the registry, and GenerateID draws nonzero ids that don't clash with the
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Medicine;
using BigOS.GoogleFairy;
using UnityEngine;
using XNode;
using Newtonsoft.Json;
using BigOS.SimpleJSON;

namespace BigOS.Localization.DialogueSystem
{
    // this class is managing dialogues IDs and datas //
    [Register.Single]
    [DefaultExecutionOrder(-1)]
    public class DialogueIDsSystem : MonoBehaviour
    {
        [Header("Setup")]
        public string languageLocationInProject = "Assets/config/Localization";
        public string projectDialogueLocFolderName = "DialogueLocalization";

        /// <summary>
        /// Supplies the language list for the best-translation export and receives each Start
        /// node's exit port when RecreateDialogueSource walks the graphs.
        /// </summary>
        public DialogueCore dialogueCore;

        /// <summary>
        /// Holds the source entries, which are the original lines keyed by id, and lastUpdate,
        /// which is compared with the sheet's update date. Lookups fall back to it and every export
        /// reads it.
        /// </summary>
        public DialogueSource source;

        /// <summary>
        /// Resolved from the singleton on each access; every Drive request takes its spreadsheet id
        /// from driveConnectionLocalization on it.
        /// </summary>
        [Inject.Single] public GoogleFairyCore googleFairyCore => RuntimeHelpers.Singleton<GoogleFairyCore>.GetInstance();

        /// <summary>
        /// Sheet names: tableName serves the main export, import, creation and update-date check;
        /// the other three names serve the best-translation export and import, the fixed import,
        /// and the test export and import.
        /// </summary>
        public string tableName;
        public string bestTranslationTableName;
        public string fixedTableName;
        public string testTableName;

        [SerializeField] private global::Translate translate;

        public VocabularyCore vocabularyCore;

        public string testJSON;

        [SerializeField] public AvailableLanguages availableLanguages;

        /// <summary>
        /// Recomputed through GetDialogueBranches on every access. The lookups index it with the
        /// language argument, so that index must lie within the list or the indexer throws.
        /// </summary>
        public List<DialogueLanguageData> dialogueLanguageCollection => availableLanguages.GetDialogueBranches();

        /// <summary>
        /// Returns the first non-empty of fixedTranslation, humanTranslation and autoTranslation on
        /// the translated entry, else the source content, else the marker "---ERROR---". Only ""
        /// counts as empty here, so a null field passes the test and is returned. Example: fixed
        /// "", human "Hola", auto "Hi" gives "Hola".
        /// </summary>
        public string GetContentByIdAndLanguage(uint id, int language)
        {
            // SingleOrDefault throws if two translated entries in this language share the id.
            if (dialogueLanguageCollection[language].translatedEntries.Any(x => x.id == id) && dialogueLanguageCollection[language].translatedEntries.Where(x => x.id == id).SingleOrDefault().fixedTranslation != "")
            {
                return dialogueLanguageCollection[language].translatedEntries.Where(x => x.id == id).SingleOrDefault().fixedTranslation;
            }

            if (dialogueLanguageCollection[language].translatedEntries.Any(x => x.id == id) && dialogueLanguageCollection[language].translatedEntries.Where(x => x.id == id).SingleOrDefault().humanTranslation != "")
            {
                return dialogueLanguageCollection[language].translatedEntries.Where(x => x.id == id).SingleOrDefault().humanTranslation;
            }

            if (dialogueLanguageCollection[language].translatedEntries.Any(x => x.id == id) && dialogueLanguageCollection[language].translatedEntries.Where(x => x.id == id).SingleOrDefault().autoTranslation != "")
            {
                return dialogueLanguageCollection[language].translatedEntries.Where(x => x.id == id).SingleOrDefault().autoTranslation;
            }

            // Reached when the language has no entry for the id or all three fields are empty.
            DialLocEntry entry = source.sourceEntries.FirstOrDefault(x => x.id == id);

            if (entry == null)
            {
                return "---ERROR---";
            }
            else
            {
                return entry.content;
            }
        }

        /// <summary>
        /// Returns the stored entry itself, since DialogueEntry is a class whose fields are
        /// assigned through the list elsewhere here, or null when the language has no entry for the
        /// id.
        /// </summary>
        public DialogueEntry GetEntireDialogueEntry(uint id, int language)
        {
            return dialogueLanguageCollection[language].translatedEntries.FirstOrDefault(x => x.id == id);
        }

        /// <summary>
        /// Null when no source entry has the id; with duplicate ids the first in list order is
        /// returned.
        /// </summary>
        public DialLocEntry GetEntireSourceDialogueEntry(uint id)
        {
            return source.sourceEntries.FirstOrDefault(x => x.id == id);
        }


        /// <summary>
        /// Falls back to the source entry's directions when there are no translated directions.
        /// Throws if the id is missing from the source.
        /// </summary>
        public string GetTranslatedDirectionsByIdAndLanguage(uint id, int language)
        {
            if (dialogueLanguageCollection[language].translatedEntries.Any(x => x.id == id) && dialogueLanguageCollection[language].translatedEntries.Where(x => x.id == id).SingleOrDefault().directions != "")
            {
                return dialogueLanguageCollection[language].translatedEntries.Where(x => x.id == id).SingleOrDefault().directions.ToString();
            }

            // Also throws when the id appears more than once in the source, because
            // SingleOrDefault rejects duplicates.
            return source.sourceEntries.Where(x => x.id == id).SingleOrDefault().directions;
        }


        /// <summary>
        /// Static, so it is shared by every instance. GenerateID reserves keys with default
        /// entries, AddToIDsDictionary refills existing keys, RecreateIDsDictionary rebuilds it
        /// from graphs, and IsContentRepeated scans it.
        /// </summary>
        public static Dictionary<uint, DialLocEntry> IDsDictionary = new Dictionary<uint, DialLocEntry>();

        /// <summary>
        /// Gives the position usable as the language argument of the lookups above. It is -1 when
        /// the language isn't listed, and the list indexer in those lookups throws on -1.
        /// </summary>
        public int GetLangIndex(Language lang)
        {
            return availableLanguages.availableLanguages.IndexOf(lang);
        }



        /// <summary>
        /// Linear scan over the whole registry; string.Compare is culture-sensitive and
        /// case-sensitive, and a result of 0 counts as a repeat.
        /// </summary>
        public static bool IsContentRepeated(string content)
        {
            foreach (KeyValuePair<uint, DialLocEntry> pair in IDsDictionary)
            {
                if (string.Compare(pair.Value.content, content) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The reply reaches HandleDriveResponse, which starts ImportFromSpreadsheet when the
        /// sheet's date differs from source.lastUpdate.
        /// </summary>
        public void GetUpdateDate(bool runtime)
        {
            GoogleFairy.Drive.responseCallback += HandleDriveResponse;
            GoogleFairy.Drive.GetUpdateDate(tableName, googleFairyCore.driveConnectionLocalization.connectionData.spreadsheetId, runtime);
        }

        public void CreateSpreadsheet()
        {
            Debug.Log("CreateSpreadsheet");
            GoogleFairy.Drive.responseCallback += HandleDriveResponse;
            // Creates the sheet with two header columns, ID and content.
            GoogleFairy.Drive.CreateTable(new string[] { "ID", "content" }, tableName);
        }


        /// <summary>
        /// Uploads every source entry to tableName together with totals: words are counted by
        /// splitting on single spaces and characters by string length, summed over all entries.
        /// </summary>
        public void ExportToSpreadsheet()
        {
            Debug.Log("ExportToSpreadsheet");
            GoogleFairy.Drive.responseCallback += HandleDriveResponse;

            int wordsCount = 0;
            int textLength = 0;

            List<DialogueCloudEntry> filteredEntries = new List<DialogueCloudEntry>();

            foreach (DialLocEntry entry in source.sourceEntries)
            {
                // Split counts pieces, not words: "Hello  there" with two spaces gives 3, and an
                // empty content gives 1.
                wordsCount += entry.content.Split(' ').Length;
                textLength += entry.content.Length;

                // ID is the signature form of the numeric id; the import methods decode column 0
                // back with IDHelper.ToUint.
                filteredEntries.Add(
                    new DialogueCloudEntry
                    {
                        ID = IDHelper.ToSignature(entry.id),
                        content = entry.content,
                        dialogue = entry.dialogue,
                        interlocutor = entry.interlocutor,
                        emote = entry.emote,
                        directions = entry.directions
                    }
                    );
            }

            string json = JsonConvert.SerializeObject(filteredEntries);
            // FormatForCloud takes the JSON by ref and may rewrite it before the upload.
            BraveNewJson.FormatForCloud(ref json);

            Debug.Log(json);

            GoogleFairy.Drive.UpdateList(wordsCount, textLength, json, tableName, googleFairyCore.driveConnectionLocalization.connectionData.spreadsheetId);

        }


        /// <summary>
        /// Uploads each source entry with one Translations item per language, in list order, so the
        /// nth item belongs to the nth language. A language without an entry for the id still adds
        /// an item whose fields keep their defaults; if several entries match, the last one's
        /// values remain.
        /// </summary>
        public void ExportToBestTranslationSpreadsheet()
        {
            Debug.Log("ExportToBestTranslationSpreadsheet");
            GoogleFairy.Drive.responseCallback += HandleDriveResponse;

            List<BestDialogueSheetEntry> filteredEntries = new List<BestDialogueSheetEntry>();

            // Reads the language list from dialogueCore, not from availableLanguages on this
            // component, and each language's dialogueBranch directly.
            var languages = dialogueCore.AvailableLanguages.availableLanguages;

            foreach (DialLocEntry entry in source.sourceEntries)
            {
                string sign = IDHelper.ToSignature(entry.id);
                uint entryId = entry.id;

                var filterengry = new BestDialogueSheetEntry();
                filterengry.ID = IDHelper.ToSignature(entry.id);
                filterengry.content = entry.content;
                filterengry.dialogue = entry.dialogue;
                filterengry.interlocutor = entry.interlocutor;
                filterengry.emote = entry.emote;
                filterengry.directions = entry.directions;

                filterengry.translations = new List<Translations>();

                Debug.Log(entry.dialogue);

                foreach (var lang in languages)
                {
                    var tran = new Translations();

                    foreach (var therry in lang.dialogueBranch.translatedEntries)
                    {

                        if (therry.id == entryId)
                        {


                            if (string.IsNullOrEmpty(therry.humanTranslation))
                            {
                                tran.autoTranslation = therry.autoTranslation;
                                tran.humanTranslation = therry.humanTranslation;
                            }
                            else
                            {
                                tran.autoTranslation = therry.autoTranslation;
                                tran.humanTranslation = therry.humanTranslation;
                            }
                        }
                    }

                    filterengry.translations.Add(tran);
                }

                filteredEntries.Add(filterengry);
            }

            string json = JsonConvert.SerializeObject(filteredEntries);
            BraveNewJson.FormatForCloud(ref json);

            Debug.Log(json);

            // Unlike the main export, no word or length totals are sent.
            GoogleFairy.Drive.UpdateBestTranslationList(json, bestTranslationTableName, googleFairyCore.driveConnectionLocalization.connectionData.spreadsheetId);

        }




        /// <summary>
        /// Builds the same rows and totals as ExportToSpreadsheet but sends them to testTableName.
        /// </summary>
        public void ExportToSpreadsheetTest()
        {
            Debug.Log("ExportToSpreadsheetTest");
            GoogleFairy.Drive.responseCallback += HandleDriveResponse;

            int wordsCount = 0;
            int textLength = 0;

            List<DialogueCloudEntry> filteredEntries = new List<DialogueCloudEntry>();

            foreach (DialLocEntry entry in source.sourceEntries)
            {
                wordsCount += entry.content.Split(' ').Length;
                textLength += entry.content.Length;

                filteredEntries.Add(
                    new DialogueCloudEntry
                    {
                        ID = IDHelper.ToSignature(entry.id),
                        content = entry.content,
                        dialogue = entry.dialogue,
                        interlocutor = entry.interlocutor,
                        emote = entry.emote,
                        directions = entry.directions
                    }
                    );
            }

            string json = JsonConvert.SerializeObject(filteredEntries);
            BraveNewJson.FormatForCloud(ref json);

            Debug.Log(json);

            GoogleFairy.Drive.UpdateList(wordsCount, textLength, json, testTableName, googleFairyCore.driveConnectionLocalization.connectionData.spreadsheetId);
        }

        private string GetMetadata()
        {
            return "test";
        }

        /// <summary>
        /// The GetTable reply is parsed in HandleDriveResponse and written into humanTranslation;
        /// runtime is passed through to Drive unchanged.
        /// </summary>
        public void ImportFromSpreadsheet(bool runtime)
        {
            GoogleFairy.Drive.responseCallback += HandleDriveResponse;
            GoogleFairy.Drive.GetTable(tableName, googleFairyCore.driveConnectionLocalization.connectionData.spreadsheetId, runtime);
        }

        /// <summary>
        /// Uses the same GetTable call as ImportFromSpreadsheet with another sheet name, so its
        /// rows reach the same store step and need the same column layout.
        /// </summary>
        public void ImportFromBestTranslationSpreadsheet(bool runtime)
        {
            GoogleFairy.Drive.responseCallback += HandleDriveResponse;
            GoogleFairy.Drive.GetTable(bestTranslationTableName, googleFairyCore.driveConnectionLocalization.connectionData.spreadsheetId, runtime);
        }

        /// <summary>
        /// Its reply is handled by the GetTableFixed branch, which fills fixedTranslation.
        /// </summary>
        public void ImportFromFixedTranslationSpredsheet(bool runtime)
        {
            GoogleFairy.Drive.responseCallback += HandleDriveResponse;
            GoogleFairy.Drive.GetTableFixed(fixedTableName, googleFairyCore.driveConnectionLocalization.connectionData.spreadsheetId, runtime);
        }


        /// <summary>
        /// Sends GetTableExtended on testTableName; the handler has branches only for GetTable,
        /// GetTableFixed and GetUpdateDate.
        /// </summary>
        public void ImportFromSpreadsheetTest(bool runtime)
        {
            GoogleFairy.Drive.responseCallback += HandleDriveResponse;
            GoogleFairy.Drive.GetTableExtended(testTableName, googleFairyCore.driveConnectionLocalization.connectionData.spreadsheetId, runtime);
        }


        /// <summary>
        /// Dispatches one Drive reply on its QueryType: table replies are parsed with SimpleJSON
        /// and stored, and update-date replies start an import when the date changed.
        /// </summary>
        private void HandleDriveResponse(GoogleFairy.Drive.DataContainer dataContainer)
        {
            if (dataContainer.QueryType == Drive.QueryType.GetTable)
            {
                JSONNode parsedJSon = JSON.Parse(dataContainer.payload);
                Debug.Log(parsedJSon);
                StoreHumanTranslationData(parsedJSon);
            }

            if (dataContainer.QueryType == Drive.QueryType.GetTableFixed)
            {
                JSONNode parsedJSon = JSON.Parse(dataContainer.payload);
                Debug.Log(parsedJSon);
                StoreFixedTranslationData(parsedJSon);
            }

            if (dataContainer.QueryType == GoogleFairy.Drive.QueryType.GetUpdateDate)
            {
                string spreadsheetUpdateDate = dataContainer.value;
                // Any difference counts, whether the sheet date is earlier or later than the saved
                // one.
                if (string.Compare(spreadsheetUpdateDate, source.lastUpdate) != 0)
                {
                    // true only while the application is playing; it is passed to the import
                    // request.
                    bool runtime = false;
                    if (Application.isPlaying)
                        runtime = true;
                    // ImportFromSpreadsheet subscribes the handler again before this call
                    // unsubscribes at its end, so the table reply still reaches it.
                    ImportFromSpreadsheet(runtime);
                    // The new date is saved once the import is sent, so a request that fails leaves
                    // the old date and the next check imports again.
                    source.lastUpdate = spreadsheetUpdateDate;

                    Debug.Log("Dialogues has been updated");

                }
                else
                {
                    Debug.Log("Dialogues up-to-date");
                }


            }

            // Removes one subscription per reply, so each request method's += is matched by one -=
            // whatever the reply type; with several requests outstanding, the handler stays
            // attached until each has answered.
            Drive.responseCallback -= HandleDriveResponse;
        }

        /// <summary>
        /// Random.Next gives 0 to int.MaxValue - 1, so ids stay below 2^31. It redraws on 0 or on
        /// an existing key, then reserves the id with a new default DialLocEntry so later calls
        /// can't hand it out again. A fresh Random is built for each draw.
        /// </summary>
        public static uint GenerateID()
        {
            int ran = new System.Random().Next();
            uint ra = (uint)ran;
            while (IDsDictionary.ContainsKey(ra) || ran == 0 || ra == 0)
            {
                ran = new System.Random().Next();

                ra = (uint)ran;
            }

            IDsDictionary.Add(ra, new DialLocEntry());

            return ra;
        }



        /// <summary>
        /// Row column 0 holds the id signature, and language i reads column i + 6: with languages
        /// [A, B], columns 6 and 7 fill A and B, so the list order must match the sheet's column
        /// order. Missing entries are created with only id and humanTranslation; existing ones keep
        /// their other fields.
        /// </summary>
        private void StoreHumanTranslationData(JSONNode parsedJSon)
        {

            Debug.Log("StoreHumanTranslationData " + parsedJSon);

            // Null lists are replaced first so FindIndex and Add below never run on null.
            foreach (var lang in dialogueLanguageCollection)
            {
                if (lang.translatedEntries == null)
                    lang.translatedEntries = new List<DialogueEntry>();
            }

            foreach (KeyValuePair<string, JSONNode> keyval in parsedJSon)
            {
                var jrow = keyval.Value;
                for (int i = 0; i < dialogueLanguageCollection.Count; i++)
                {
                    int ind = dialogueLanguageCollection[i].translatedEntries.FindIndex(item => item.id == IDHelper.ToUint(jrow[0]));
                    if (ind < 0)
                    {
                        dialogueLanguageCollection[i].translatedEntries.Add(new DialogueEntry { id = IDHelper.ToUint(jrow[0]), humanTranslation = jrow[i + 6] });

                    }
                    else
                    {
                        dialogueLanguageCollection[i].translatedEntries[ind].humanTranslation = jrow[i + 6];
                    }


                }
            }

        }

        /// <summary>
        /// Matches columns by name, not position: each row's column named after a language's name
        /// goes to that language's fixedTranslation. Only ids already present in a language are
        /// updated and rows for other ids are skipped, so entries must exist first, for example
        /// from a human-translation import.
        /// </summary>
        private void StoreFixedTranslationData(JSONNode parsedJSon)
        {

            Debug.Log("StoreFixedTranslationData " + parsedJSon);

            foreach (KeyValuePair<string, JSONNode> keyval in parsedJSon)
            {
                var jrow = keyval.Value;

                for (int i = 0; i < availableLanguages.availableLanguages.Count; i++)
                {
                    var lang = availableLanguages.availableLanguages[i].name;

                    int ind = availableLanguages.availableLanguages[i].dialogueBranch.translatedEntries.FindIndex(item => item.id == IDHelper.ToUint(jrow[0]));
                    if (ind >= 0)
                    {
                        // A non-empty value here wins over human and auto text in
                        // GetContentByIdAndLanguage.
                        availableLanguages.availableLanguages[i].dialogueBranch.translatedEntries[ind].fixedTranslation = jrow[lang];
                    }


                }
            }

        }



        /// <summary>
        /// Adds a node's primary line, plus its second and third lines when present, to the source
        /// list. The primary is skipped only when its id already exists and the content is longer
        /// than one character, so a 0- or 1-character line is added even with a duplicate id. The
        /// second and third lines need more than one character and are skipped whenever their id
        /// already exists.
        /// </summary>
        public void AddDialLocEntryToDialogueSource<T>(T t) where T : DialogueSummaryIDNode
        {
            Debug.Log("AddDialLocEntryToDialogueSource " + ((T)t).name + " " + ((T)t).GetContent() + " " + ((T)t).GetIDS());

            DialLocEntry newentry = new DialLocEntry();
            newentry.id = ((T)t).GetID();
            newentry.content = ((T)t).GetContent();

            newentry.dialogue = ((T)t).GetDialogueMetadata();
            newentry.interlocutor = ((T)t).GetInterlocutorMetadata();
            newentry.emote = ((T)t).GetEmoteMetadata();
            newentry.directions = ((T)t).GetDirectionsMetadata();

            bool addentry = true;
            foreach (DialLocEntry dbentry in source.sourceEntries)
            {
                if (dbentry.id == ((T)t).GetID() && ((T)t).GetContent().Length > 1)
                {
                    addentry = false;
                    break;
                }
            }

            if (addentry)
            {
                source.sourceEntries.Add(newentry);
            }

            // Reset before each later check so a duplicate primary doesn't block the second or
            // third line.
            addentry = true;

            if (((T)t).DoubleLocEntry() && ((T)t).GetSecondEntry().Length > 1)
            {
                Debug.Log("double entry id = " + IDHelper.ToSignature(((T)t).GetSecondID()) + " " + ((T)t).GetSecondEntry());

                foreach (DialLocEntry seconddbentry in source.sourceEntries)
                {
                    if (seconddbentry.id == ((T)t).GetSecondID())
                    {
                        Debug.Log("secondID already in database = " + IDHelper.ToSignature(((T)t).GetSecondID()) + " " + ((T)t).GetSecondEntry());
                        addentry = false;
                        break;
                    }
                }

                var seconendtry = new DialLocEntry();
                seconendtry.id = ((T)t).GetSecondID();
                seconendtry.content = ((T)t).GetSecondEntry();

                // The second line has its own dialogue metadata but shares interlocutor, emote and
                // directions with the primary.
                seconendtry.dialogue = ((T)t).GetDialogueMetadataSecond();
                seconendtry.interlocutor = ((T)t).GetInterlocutorMetadata();
                seconendtry.emote = ((T)t).GetEmoteMetadata();
                seconendtry.directions = ((T)t).GetDirectionsMetadata();

                if (addentry)
                {
                    Debug.Log("secondID = " + IDHelper.ToSignature(((T)t).GetSecondID()));
                    source.sourceEntries.Add(seconendtry);
                }

            }


            addentry = true;

            if (((T)t).TripleLocEntry() && ((T)t).GetThirdEntry().Length > 1)
            {
                Debug.Log("triple entry id = " + IDHelper.ToSignature(((T)t).GetThirdID()));

                DialLocEntry thirdentry = new DialLocEntry();
                thirdentry.id = ((T)t).GetThirdID();
                thirdentry.content = ((T)t).GetThirdEntry();

                // The third line gets an empty dialogue field and the primary's other metadata.
                thirdentry.dialogue = "";
                thirdentry.interlocutor = ((T)t).GetInterlocutorMetadata();
                thirdentry.emote = ((T)t).GetEmoteMetadata();
                thirdentry.directions = ((T)t).GetDirectionsMetadata();

                foreach (DialLocEntry tridbentry in source.sourceEntries)
                {
                    if (tridbentry.id == ((T)t).GetThirdID())
                    {
                        addentry = false;
                        break;
                    }
                }

                if (addentry)
                {
                    source.sourceEntries.Add(thirdentry);
                }
            }
        }


        /// <summary>
        /// Replaces the registry entry under the node's primary id with a fresh one holding id and
        /// content. The id must already be a key, reserved by GenerateID or added by
        /// RecreateIDsDictionary; otherwise only a message is logged. Second and third ids are left
        /// alone.
        /// </summary>
        public void AddToIDsDictionary<T>(T t) where T : DialogueSummaryIDNode
        {
            if (IDsDictionary.ContainsKey(((T)t).GetID()))
            {
                DialLocEntry entry = new DialLocEntry();
                entry.id = ((T)t).GetID();
                entry.content = ((T)t).GetContent();

                IDsDictionary[((T)t).GetID()] = entry;
            }
            else
            {
                Debug.Log("IDsDictionary key error");
            }
        }


        /// <summary>
        /// For each node of each graph, Start nodes pass their "exit" port to
        /// dialogueCore.GetDataFromGraph with 0, and DialogueSummaryIDNode nodes are added to the
        /// source list. Existing entries stay, so a full rebuild needs ClearDialogueSource first.
        /// </summary>
        public void RecreateDialogueSource(bool debug, List<DTSGraph> graphsList, List<XNode.Node> startNodes)
        {
            Debug.Log("RecreateDialogueSource");

            foreach (var dialga in graphsList)
            {
                foreach (var nod in dialga.nodes)
                {

                    if (nod is Start)
                    {
                        dialogueCore.GetDataFromGraph(nod.GetOutputPort("exit"), 0);
                    }

                    if (nod as DialogueSummaryIDNode != null)
                    {
                        Debug.Log("recreate " + (nod as DialogueSummaryIDNode).GetContent());
                        AddDialLocEntryToDialogueSource(nod as DialogueSummaryIDNode);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the static registry from all graphs, then reports the entries whose content
        /// is another entry's signature.
        /// </summary>
        public void RecreateIDsDictionary(bool debug, List<DTSGraph> graphsList)
        {
            Debug.Log("RecreateIDsDictionary");

            // Clear empties the old dictionary before the field is pointed at a new one, so any
            // other holder of the old reference also sees it empty.
            IDsDictionary.Clear();
            IDsDictionary = new Dictionary<uint, DialLocEntry>();

            foreach (var dialga in graphsList)
            {
                foreach (var nod in dialga.nodes)
                {
                    if (nod is DialogueSummaryIDNode)
                    {
                        var node = nod as DialogueSummaryIDNode;
                        DialLocEntry entry = new DialLocEntry();
                        entry.id = node.GetID();
                        entry.content = node.GetContent();

                        // The duplicate is logged and the first node's entry is kept.
                        if (IDsDictionary.ContainsKey(node.GetID()))
                        {
                            Debug.LogError("This is a repeat: graph " + dialga.name + " node: " + IDHelper.ToSignature((nod as DialogueSummaryIDNode).GetID()));
                        }

                        IDsDictionary.TryAdd(node.GetID(), entry);

                        // Second and third lines are registered only when present with content
                        // longer than one character, the same test AddDialLocEntryToDialogueSource
                        // uses.
                        if (node.DoubleLocEntry() && node.GetSecondEntry().Length > 1)
                        {
                            DialLocEntry entry2 = new DialLocEntry();
                            entry2.id = node.GetSecondID();
                            entry2.content = node.GetSecondEntry();

                            if (IDsDictionary.ContainsKey(node.GetSecondID()))
                            {
                                Debug.LogError("This is a repeat: graph " + dialga.name + " node: " + IDHelper.ToSignature((nod as DialogueSummaryIDNode).GetSecondID()));
                            }
                            IDsDictionary.TryAdd(node.GetSecondID(), entry2);

                        }
                        if (node.TripleLocEntry() && node.GetThirdEntry().Length > 1)
                        {
                            DialLocEntry entry3 = new DialLocEntry();
                            entry3.id = node.GetThirdID();
                            entry3.content = node.GetThirdEntry();

                            if (IDsDictionary.ContainsKey(node.GetThirdID()))
                            {
                                Debug.LogError("This is a repeat: graph " + dialga.name + " node: " + IDHelper.ToSignature((nod as DialogueSummaryIDNode).GetThirdID()));
                            }

                            IDsDictionary.TryAdd(node.GetThirdID(), entry3);
                        }
                    }
                }
            }



            // Collects one line per suspected copy; it and the registry count are printed only
            // when debug is true.
            List<string> alert = new List<string>();

            // Every entry stays under its own id. A content of exactly 6 characters is read as
            // a signature and decoded to an id.
            foreach (var rt in IDsDictionary)
            {
                if (rt.Value.content.Length == 6)
                {

                    uint id = IDHelper.ToUint(rt.Value.content);
                    // When an existing key equals the decoded id, the entry is reported as a copy
                    // of the entry stored under that id.
                    if (IDsDictionary.ContainsKey(id))
                    {
                        // TryGetValue replaces this placeholder with the stored entry, which
                        // exists since ContainsKey just succeeded.
                        DialLocEntry data = new DialLocEntry();
                        IDsDictionary.TryGetValue(id, out data);

                        // For entries built above data.id equals the decoded key, and an entry
                        // whose content is its own signature is reported as a copy of itself.
                        alert.Add(IDHelper.ToSignature(rt.Key) + " is a copy of " + IDHelper.ToSignature(data.id) + " with content: " + data.content);
                    }
                }
            }

            if (debug)
            {
                Debug.Log("IDsDictionary count:" + IDsDictionary.Count);
                if (alert.Count > 0)
                    Debug.Log(string.Join("\n", alert));
            }

        }



        /// <summary>
        /// Swaps in a new empty dictionary without clearing the old object, unlike
        /// RecreateIDsDictionary.
        /// </summary>
        public void ClearIDsDictionary()
        {
            IDsDictionary = new Dictionary<uint, DialLocEntry>();
        }


        /// <summary>
        /// This overload only empties the source list; refilling from graphs is done by the
        /// three-argument overload.
        /// </summary>
        public void RecreateDialogueSource(bool debug, List<DTSGraph> graphsList)
        {
            Debug.Log("RecreateDialogueSource");
            ClearDialogueSource();
        }

        /// <summary>
        /// Does nothing when no source is assigned; otherwise swaps in an empty list and leaves
        /// lastUpdate as it was.
        /// </summary>
        public void ClearDialogueSource()
        {
            if (source == null)
            {
                return;
            }

            source.sourceEntries = new List<DialLocEntry>();
        }
    }

    /// <summary>
    /// Row shape for the main and test sheets. Newtonsoft takes the JSON keys from the field names,
    /// so renaming a field changes the uploaded keys.
    /// </summary>
    [Serializable]
    public class DialogueCloudEntry
    {
        public string ID;
        public string content;
        public string dialogue;
        public string interlocutor;
        public string emote;
        public string directions;
    }



    /// <summary>
    /// Row shape for the best-translation sheet: the same fields plus one Translations item per
    /// language in list order.
    /// </summary>
    [Serializable]
    public class BestDialogueSheetEntry
    {
        public string ID;
        public string content;
        public string dialogue;
        public string interlocutor;
        public string emote;
        public string directions;
        public List<Translations> translations;
    }

    /// <summary>
    /// One language's auto and human text for one entry; both stay at their defaults when that
    /// language has no entry for the id.
    /// </summary>
    [Serializable]
    public class Translations
    {
        public string autoTranslation;
        public string humanTranslation;
    }


    [Serializable]
    public class Empty
    {

    }

}
