/*
 * Node that turns a hand-written list of entry signatures into the matching dialogue entries for
 * one language, or into the ID nodes that own them. Both lookups split signatures on '\n' and take
 * the first six characters of each line that is long enough. They convert those characters to an
 * uint with IDHelper and look it up: entries in the chosen language's translated list, nodes
 * through DialogueCore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XNode;

namespace BigOS.Localization.DialogueSystem
{
    [NodeTint(59, 6, 145), NodeWidth(300)]
    public class GlobalGatherer : DialogueNode
    {

        public enum GatheringType {
            cards,
            answers,
            custom,
        }
        public GatheringType _gatheringType;

        /// <summary>
        /// One entry per line, and only the first six characters of each line are read; shorter
        /// lines, blank ones among them, are skipped.
        /// </summary>
        [HideInInspector]
        public string signatures;

 

        public List<DialogueEntry> GetCustomDialogueEntries(DialogueCore dc, int lang)
        {
            List<DialogueEntry> result = new List<DialogueEntry>();
            foreach (string ns in signatures.Split('\n'))
            {
                if (ns.Length < 6) continue;
                // One item per line of six or more characters, in the order of the lines.
                result.Add(GetDialogueEntryFromDirtySignature(ns, lang, dc));
            }
            return result;
        }

        public DialogueEntry GetDialogueEntryFromDirtySignature(string dirtySignature, int lang, DialogueCore dc)
        {
            // Characters after the sixth, such as a trailing '\r' or a note, are dropped here.
            string cleanSignature = new string(new char[] { dirtySignature[0], dirtySignature[1], dirtySignature[2], dirtySignature[3], dirtySignature[4], dirtySignature[5] });
            uint id = IDHelper.ToUint(cleanSignature);
            // FirstOrDefault gives null when no translated entry in this language has the ID, and
            // that null is still added to the caller's list. lang must be a valid index into
            // availableLanguages.
            return dc.AvailableLanguages.availableLanguages[lang].dialogueBranch.translatedEntries.FirstOrDefault(p => p.id==id);            
        }

        public List<DialogueSummaryIDNode> GatherCustomNodes(DialogueCore dc)
        {
            List<DialogueSummaryIDNode> result = new List<DialogueSummaryIDNode>();
            foreach (string ns in signatures.Split('\n'))
            {
                if (ns.Length < 6) continue;
                string validSignature = new string(new char[] { ns[0], ns[1], ns[2], ns[3], ns[4], ns[5] });
                uint id = IDHelper.ToUint(validSignature);
                // Whatever GetDialogueIDNode returns is added, keeping one item per qualifying
                // line.
                result.Add(dc.GetDialogueIDNode(id));
            }
            return result;
        }

    }
}
