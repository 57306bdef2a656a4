/*
 * A graph node describing a collectible card whose name, body text and flavor text are three
 * localized entries, each under its own ID: the base id, secondID and thirdID. Init assigns the
 * extra IDs only while they are still zero, while duplication always replaces them, so a copy
 * never shares them with its source.
 */
using XNode;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem
{
    [Node.NodeTintAttribute(0, 135, 245)]
    [Node.NodeWidth(340)]
    public class CollectibleCardDefinition : DialogueSummaryIDNode
    {


        [TextArea(1, 1)]
        public string cardName;
        [TextArea(4, 4)]
        public string content;
        [TextArea(4, 4)]
        public string flavorText;
        [Input] public Empty enter;

        [HideInInspector] public uint secondID;
        [HideInInspector] public uint thirdID;

        public Sprite primaryImage;

        public Sprite secondaryImage;

        public override string GetContent()
        {
            return cardName;
        }

        public override uint GetSecondID()
        {
            return secondID;
        }

        public override uint GetThirdID()
        {
            return thirdID;
        }

        public override bool TripleLocEntry()
        {
            return true;
        }

        public override bool DoubleLocEntry()
        {
            return true;
        }

        protected override void Init()
        {
            base.Init();
            // Zero marks an unassigned ID, so IDs already saved in the asset survive
            // re-initialization.
            if (secondID == 0) secondID = DialogueIDsSystem.GenerateID();
            if (thirdID == 0) thirdID = DialogueIDsSystem.GenerateID();
        }

        public override void JustMadeADuplicate()
        {
            base.JustMadeADuplicate();
            secondID = DialogueIDsSystem.GenerateID();
            thirdID = DialogueIDsSystem.GenerateID();
        }

        public override string GetSecondEntry()
        {
            return content;
        }

        public override string GetThirdEntry()
        {
            return flavorText;
        }

        public bool IsFeatureComplete()
        {
            // Length > 1 means a one-character name or body counts as incomplete; both sprites
            // must also be assigned.
            if (cardName.Length > 1 && content.Length > 1 && primaryImage != null && secondaryImage != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
