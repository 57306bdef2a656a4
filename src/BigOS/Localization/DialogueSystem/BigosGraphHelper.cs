/*
 * Builds one localization record per node for a given entry slot: it keeps only nodes that are, or
 * derive from, DialogueSummaryIDNode or SkillDefinition and copies each one's text and signature
 * into a DTSGraph.SolvedDialoguePathData. The caller picks the slot with extractDataNumber, and
 * IsSameOrSubclass is the type test used for that filtering.
 */
using Medicine;
using System;
using System.Collections.Generic;
using UnityEngine;
using XNode;

namespace BigOS.Localization.DialogueSystem
{
    public static class BigosGraphHelper
    {
        /// <summary>
        /// extractDataNumber picks the entry slot: 0 is the first entry, 1 the second, and for
        /// CollectibleCardDefinition any other value is the third. Directions and interlocutor are
        /// always left as empty strings, and nodes of other types are dropped without a record.
        /// </summary>
        public static List<DTSGraph.SolvedDialoguePathData> ProduceDataFromAllIDNodes(List<Node> nodes, int extractDataNumber = 0)
        {
            List<DTSGraph.SolvedDialoguePathData> convertedList = new List<DTSGraph.SolvedDialoguePathData>();
            foreach (Node no in nodes)
            {               
                // Compares the runtime types, so subclasses of either base type are kept.
                if (IsSameOrSubclass((no).GetType(), typeof(DialogueSummaryIDNode)) || IsSameOrSubclass((no).GetType(), typeof(SkillDefinition)))
                {//Those are our interesting nodes to take words and translate them
                    DTSGraph.SolvedDialoguePathData addedItem = new DTSGraph.SolvedDialoguePathData();
                    if (no is SkillDefinition)
                    {
                        // For a SkillDefinition, 0 gives the first content and GetIDS signature;
                        // any other value gives the second entry, with its signature built from
                        // GetSecondID by IDHelper.ToSignature.
                        addedItem.content = extractDataNumber == 0 ? (no as SkillDefinition).GetContent() : (no as SkillDefinition).GetSecondEntry();
                        addedItem.directions = "";
                        addedItem.signature = extractDataNumber == 0 ? (no as SkillDefinition).GetIDS() : IDHelper.ToSignature((no as SkillDefinition).GetSecondID());
                        addedItem.interlocutor = "";
                    }
                    else if(no is CollectibleCardDefinition) 
                    {
                        // Nested ternaries: 0 gives the first entry, 1 the second, and anything
                        // else (2, or even 5) the third; the signature below follows the same
                        // choice.
                        addedItem.content = extractDataNumber == 0 ? (no as CollectibleCardDefinition).GetContent() : extractDataNumber == 1 ? (no as CollectibleCardDefinition).GetSecondEntry() : (no as CollectibleCardDefinition).GetThirdEntry();
                        addedItem.directions = "";
                        addedItem.signature = extractDataNumber == 0 ? (no as CollectibleCardDefinition).GetIDS() : extractDataNumber == 1 ? IDHelper.ToSignature((no as CollectibleCardDefinition).GetSecondID()) : IDHelper.ToSignature((no as CollectibleCardDefinition).GetThirdID());
                        addedItem.interlocutor = "";
                    }
                    else
                    {
                        // This branch ignores extractDataNumber and always takes the first entry
                        // and its signature.
                        DialogueSummaryIDNode tmpSaveNodeAsDialogueIDNode = no as DialogueSummaryIDNode;
                        addedItem.content = tmpSaveNodeAsDialogueIDNode.GetContent();
                        addedItem.directions = "";
                        addedItem.signature = tmpSaveNodeAsDialogueIDNode.GetIDS();
                        addedItem.interlocutor = "";
                    }
                    convertedList.Add(addedItem);
                }
            }
            return convertedList;
        }


        /// <summary>
        /// Type.IsSubclassOf is false for the type itself, so the equality test is what lets the
        /// exact base type match too.
        /// </summary>
        public static bool IsSameOrSubclass(Type potentialDescendant, Type potentialBase)
        {
            return potentialDescendant.IsSubclassOf(potentialBase)
                   || potentialDescendant == potentialBase;
        }
    }
}
