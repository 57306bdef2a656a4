/*
 * Node for one skill with two localized texts: the description in content, under the inherited id,
 * and the skill name, under secondId. Both IDs are drawn on first init when zero and drawn again
 * on duplication. Skills chain through enter and exit, and GetPreviousSkill reads the skill linked
 * before this one.
 */
using UnityEngine;

namespace BigOS.Localization.DialogueSystem {
    [NodeTint(66, 135, 245)]
    [NodeWidth(340)]
    public class SkillDefinition : DialogueSummaryIDNode
    {

        public string skillName;

        [TextArea(5, 5)]
        public string content;

        [HideInInspector]
        public uint secondId;

        public Sprite skillIcon;
        public int skillID;
        public int requirement;
        public int maxLevel;

        [Input] public Empty enter;
        [Output] public Empty exit;

        /// <summary>
        /// Reports a second localized entry, the skill name under secondId.
        /// </summary>
        public override bool DoubleLocEntry()
        {
            return true;
        }

        public override string GetSecondEntry()
        {
            return skillName;
        }

        public override uint GetSecondID()
        {
            return secondId;
        }

        protected override void Init() {
            base.Init();
            // Zero means unassigned, matching the rule the base applies to id.
            if (secondId == 0) secondId = DialogueIDsSystem.GenerateID();
        }

        public override string GetDialogueMetadata()
        {
            return "Description of a skill";
        }
        public override string GetDialogueMetadataSecond()
        {
            return "Name of a skill";
        }

        public override string GetContent()
        {
            return content;
        }

        public override void JustMadeADuplicate()
        {
            base.JustMadeADuplicate();
            secondId = DialogueIDsSystem.GenerateID();
        }

        public SkillDefinition GetPreviousSkill() {
            // Expects at least one link on "enter" and takes the first; a linked node that is not
            // a SkillDefinition gives null.
            return GetInputPort("enter").GetConnections()[0].node as SkillDefinition;
        }
    }
}
