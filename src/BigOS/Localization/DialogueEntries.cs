/*
 * Holds the translation data for dialogue lines and the editor tools that move it in and out for
 * outside correction. DialLocEntry is one source line, DialogueEntry is one line's translation
 * into one language, and DialogueLanguageData keeps a list of these per language. GetData writes a
 * window of auto translations, set by startParse and parseLenght, into recoveredLines to be copied
 * out. The corrected text is pasted into fixedLines, checked by DryRun and written back by
 * PasteData. All three steps must use the same startParse and parseLenght so that pasted line i
 * lands on entry startParse + i.
 */
namespace BigOS.Localization
{
    using System.Collections.Generic;
    using System;
    using UnityEngine;
    using System.Linq;

    /// <summary>
    /// One source-side dialogue line; BraveNewJson.ToJson exports only its id, as a signature, and
    /// its content.
    /// </summary>
    [Serializable]
    public class DialLocEntry
    {
        public uint id;
        public string content;
        public string dialogue;
        public string interlocutor;
        public string emote;
        public string directions;
        public bool depreciated = false;


        // metohd for filling in content field so it won't just be used for LocEntry during file creation
        public void DefineEntry(string content)
        {
            this.content = content;
        }
    }

    /// <summary>
    /// The translation of one id into one language; the window tools read and write only
    /// autoTranslation, and DeleteEmpty also checks humanTranslation.
    /// </summary>
    [Serializable]
    public class DialogueEntry
    {
        public uint id;
        /// <summary>
        /// Empty defaults keep the Length checks in DeleteEmpty from meeting null on newly built
        /// entries.
        /// </summary>
        public string autoTranslation = "";
        public string humanTranslation = "";
        public string fixedTranslation = "";
        public string directions = "";
        public string logData = "";
        public string translatedFrom = "";

        public void SetAutoTranslation(string content, string translatedFrom, string logData)
        {
        }

        public void SetDirections(string content, string translatedFrom, string logData)
        {
            this.directions = content;
        }
    }

    [CreateAssetMenu(fileName = "DialogueLanguageData", menuName = "BigOS/Localization/DialogueLanguageData", order = 1)]
    public class DialogueLanguageData : ScriptableObject
    {
        /// <summary>
        /// List order is what the window tools index by, so removing or reordering entries shifts
        /// which entry a given startParse points at.
        /// </summary>
        public List<DialogueEntry> translatedEntries;
        [TextArea(30, 30)] public string recoveredLines;
        [TextArea(30, 30)] public string fixedLines;
        /// <summary>
        /// Text placed before the exported lines; its request to keep the order is what lets
        /// PasteData map lines back by position.
        /// </summary>
        public string prompt = "please correct spelling in those entries and give them back in the same order, at the end please list all the errors you have fixed, keep the name Sayouri:";
        /// <summary>
        /// First entry index of the window that GetData, DryRun and PasteData work on.
        /// </summary>
        public int startParse;
        /// <summary>
        /// Window size; GetData always writes this many lines after the prompt.
        /// </summary>
        public int parseLenght;
        public bool quotationMarksExport;

        [ContextMenu("GetData")]
        public void GetData()
        {
            // recoveredLines is rebuilt from scratch on each call: the prompt, a blank line, then
            // the window.
            recoveredLines = prompt + "\n\n";
            for (int i = startParse; i < startParse + parseLenght; i++)
            {
                // Past the end of the list a dashed line is written so the line count stays equal
                // to parseLenght; with 40 entries, startParse 35 and parseLenght 10 that gives 5
                // texts and 5 dashes.
                if (i < translatedEntries.Count)
                {
                    // Quotes added here are stripped again by RemoveQuotesAndCarriageReturn when
                    // the text is pasted back.
                    if (quotationMarksExport)
                    {
                        recoveredLines += "\"" + translatedEntries[i].autoTranslation + "\"\n";
                    }
                    else
                    {
                        recoveredLines += translatedEntries[i].autoTranslation + "\n";
                    }
                }
                else
                {
                    recoveredLines += "---------------------\n";
                }
            }
        }
        /// <summary>
        /// The run of which DryRun is the dry run: line i of fixedLines, cleaned, becomes the auto
        /// translation of entry startParse + i.
        /// </summary>
        [ContextMenu("SetData")]
        public void PasteData()
        {
            string[] parsedLines = fixedLines.Split("\n");
            // Lines beyond parseLenght, such as a list of fixes placed after the entries, are
            // never read.
            for (int i = 0; i < parseLenght && i < parsedLines.Length; i++)
            {
                // Indexes past the list end, such as the dashed filler lines, are skipped.
                if (i + startParse < translatedEntries.Count)
                {
                    translatedEntries[i + startParse].autoTranslation = RemoveQuotesAndCarriageReturn(parsedLines[i]);
                }
            }
        }

        // text cleaning process

        static string RemoveQuotesAndCarriageReturn(string input)
        {
            // Only the ends are trimmed: "\"Hello\"\r" becomes Hello, inner quotes stay, and a
            // line that ends in an apostrophe loses it.
            return input.Trim('"', '\'', '\r', ' ');
        }

        /// <summary>
        /// The number of letters to change, add or remove to turn one text into the other.
        /// </summary>
        static int CountDifferentLetters(string a, string b)
        {
            // Two-row edit distance: previous[j] holds the cost of turning the first i-1 letters
            // of a into the first j of b; "cat" against "cut" gives 1, and an empty a gives
            // b.Length.
            var previous = new int[b.Length + 1];
            var current = new int[b.Length + 1];
            for (int j = 0; j <= b.Length; j++) previous[j] = j;
            for (int i = 1; i <= a.Length; i++)
            {
                current[0] = i;
                for (int j = 1; j <= b.Length; j++)
                {
                    current[j] = Math.Min(Math.Min(previous[j] + 1, current[j - 1] + 1), previous[j - 1] + (a[i - 1] == b[j - 1] ? 0 : 1));
                }
                (previous, current) = (current, previous);
            }
            // After the last swap the newest row sits in previous, so its final cell is the
            // answer.
            return previous[b.Length];
        }

        [ContextMenu("Dry Run")]
        public void DryRun()
        {
            // Lines are compared exactly as pasted, without the trimming PasteData applies, so a
            // trailing \r or export quotes count as a difference.
            string[] parsedLines = fixedLines.Split("\n");
            int fixedEntries = 0;
            int matching = 0;
            int oneLetterOff = 0;
            int twoLettersOff = 0;
            int threeLettersOff = 0;

            // If fixedLines has fewer lines than parseLenght, only the pasted lines are compared.
            for (int i = 0; i < parseLenght && i < parsedLines.Length; i++)
            {
                if (i + startParse < translatedEntries.Count)
                {
                    // count the differences in the string
                    if (string.CompareOrdinal(translatedEntries[i + startParse].autoTranslation, parsedLines[i]) == 0)
                    {
                        matching++;
                    }
                    else
                    {
                        Debug.Log((i).ToString() + "/" + (i + startParse).ToString()
                            + "  thinking of replacing " + "\n"
                            + translatedEntries[i + startParse].autoTranslation + "\n     ---to:\n"
                            + parsedLines[i]);
                        // Every differing line is counted here; lines more than three letters
                        // apart are counted only here.
                        fixedEntries++;
                        // These tallies count lines that differ by exactly 1, 2 or 3 letters.
                        var lettersOff = CountDifferentLetters(translatedEntries[i + startParse].autoTranslation, parsedLines[i]);
                        if (lettersOff == 1)
                        {
                            oneLetterOff++;
                        }
                        if (lettersOff == 2)
                        {
                            twoLettersOff++;
                        }
                        if (lettersOff == 3)
                        {
                            threeLettersOff++;
                        }
                    }
                }
                else
                {
                    Debug.Log("out of bounds");
                }
            }
            Debug.Log("Fixed = " + fixedEntries + ". Identical = " + matching + "\n"
                                + " Different by 1 = " + oneLetterOff + ". Different by 2 = " + twoLettersOff + ". Different by 3 = " + threeLettersOff);
        }

        /// <summary>
        /// Removes entries whose auto and human translations are both shorter than two characters;
        /// walking from the end keeps RemoveAt from shifting indexes not yet visited.
        /// </summary>
        public void DeleteEmpty()
        {
            int emptyDel = 0;
            for (int i = translatedEntries.Count - 1; i >= 0; i--)
            {
                if (translatedEntries[i].autoTranslation.Length < 2 && translatedEntries[i].humanTranslation.Length < 2)
                {
                    emptyDel++;
                    translatedEntries.RemoveAt(i);
                    translatedEntries.TrimExcess();
                }
            }
            Debug.Log("Deleted " + emptyDel);
        }

        public void PutTranslatedEntriesFromThisLanguageIntoDialogues()
        {
        }

        /// <summary>
        /// For each translated id that has no entry with the same id in the source, it asks
        /// DialogueCore for the node holding that id and logs which of the node's three ids
        /// matched. A DialogueIDsSystem and a DialogueCore must be in the loaded scene, since
        /// FindObjectOfType returns null otherwise.
        /// </summary>
        public void CompareWithSourceAndLog()
        {
            var problems = 0;
            var log = "";
            // get source
            var source = GameObject.FindObjectOfType<DialogueSystem.DialogueIDsSystem>().source;
            var dialogueCore = GameObject.FindObjectOfType<DialogueSystem.DialogueCore>();
            for (int i = 0; i < translatedEntries.Count; i++)
            {
                // find entry
                var firstElement = source.sourceEntries.FirstOrDefault(p => p.id == translatedEntries[i].id);

                // Ids with no source entry and no dialogue node are counted in problems but add
                // nothing to the log.
                if (firstElement == null)
                {
                    problems++;
                    var dialogueIDNode = dialogueCore.GetDialogueIDNode(translatedEntries[i].id);
                    if (dialogueIDNode != null)
                    {
                        if (dialogueIDNode.GetID() == translatedEntries[i].id)
                        {
                            log += dialogueIDNode.graph.name + " " + dialogueIDNode.GetType().ToString() + " " + dialogueIDNode.GetIDS() + " first entry missing";
                        }
                        else if (dialogueIDNode.GetSecondID() == translatedEntries[i].id)
                        {
                            log += dialogueIDNode.graph.name + " " + dialogueIDNode.GetType().ToString() + " " + dialogueIDNode.GetIDS() + " second entry missing = " + IDHelper.ToSignature(dialogueIDNode.GetSecondID());
                        }
                        else if (dialogueIDNode.GetThirdID() == translatedEntries[i].id)
                        {
                            log += dialogueIDNode.graph.name + " " + dialogueIDNode.GetType().ToString() + " " + dialogueIDNode.GetIDS() + " third entry missing = " + IDHelper.ToSignature(dialogueIDNode.GetThirdID());
                        }
                        else
                        {
                            log += "Something went wrong here";
                        }
                        log += "\n";
                    }
                }
            }
            // name is the asset's name, so the log shows which language was checked.
            Debug.Log("Comparing with source log = " + name + "\n" + log);
        }
    }
}
