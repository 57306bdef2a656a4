/*
 * Abstract base for nodes that carry a localization ID: an uint id drawn from DialogueIDsSystem
 * when the node initializes with id still 0, and drawn again when the node is duplicated so the
 * copy gets its own. Subclasses with more than one localized text opt in through DoubleLocEntry or
 * TripleLocEntry and supply the extra texts and IDs. The base reports a single entry, empty extra
 * texts and zero extra IDs. Its metadata labels the node as a summary belonging to its graph.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem {
    public abstract class DialogueSummaryIDNode : DialogueNode {

        [HideInInspector]
        public uint id;

        List<bool> _languageFreshness;
        string _translationLogGreen;
        string _translationLogRed;

        protected override void Init()
        {
            base.Init();
            // Zero means unassigned, so a node loaded with a saved ID keeps it and only a fresh
            // node draws one.
            if (id == 0) id = DialogueIDsSystem.GenerateID();
        }

        public override void JustMadeADuplicate() {
            // Unlike Init this redraws unconditionally, since the copy arrives holding the
            // source's ID.
            id = DialogueIDsSystem.GenerateID();
            base.JustMadeADuplicate();
        }

        public virtual bool DoubleLocEntry() {
            return false;
        }
        public virtual bool TripleLocEntry() {
            return false;
        }

        public virtual string GetSecondEntry() {
            return "";
        }
        public virtual string GetThirdEntry() {
            return "";
        }

        /// <summary>
        /// The same ID, in the signature text form that IDHelper produces.
        /// </summary>
        public string GetIDS() {
            return IDHelper.ToSignature(id);
        }

        public uint GetID() {
            return id;
        }

        public virtual uint GetSecondID() {
            return 0;
        }
        public virtual uint GetThirdID() {
            return 0;
        }

        public override string GenerateMetadata()
        {
            return "Dialogue: " + graph.name + ". Summary";
        }
        public override string GetDialogueMetadata()
        {
            return graph.name;
        }
        public override string GetInterlocutorMetadata()
        {
            return "Summary";
        }
        public override string GetEmoteMetadata()
        {
            return "null";
        }
        public override string GetDirectionsMetadata()
        {
            return "null";
        }
        public override string GetContent()
        {
            return "null";
        }

        // graph metadata stuff //

        public virtual string GetDialogueMetadataSecond() {
            return "";
        }

    }

}
