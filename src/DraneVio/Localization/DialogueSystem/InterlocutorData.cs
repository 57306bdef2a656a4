/*
 * Node describing one speaking character: name, gender, portrait, a prompt text, a display color
 * and an index. It inherits its summary ID and its ID handling. Its metadata marks it as a
 * character entry and puts gender and prompt into the emote slot. Its content is the character's
 * name.
 */
using UnityEngine;

namespace BigOS.Localization.DialogueSystem {
    [NodeTint(150, 134, 134)]
    [NodeWidth(340)]
    public class InterlocutorData : DialogueSummaryIDNode {

        public string interlocutor;
        public enum GenderEnum
        {
            Male, Female
        }
        public GenderEnum gender;
        public Sprite miniaturePortrait;
        [TextArea]
        public string prompt;


        [ColorUsage(false, false)]
        public Color color;

        public int index = 0;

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
            return "Interlocutor Character";
        }
        public override string GetEmoteMetadata()
        {
            // For example, gender Female with prompt "calm" gives "Female, calm".
            return gender.ToString() + ", " + prompt;
        }
        public override string GetDirectionsMetadata()
        {
            return "null";
        }
        public override string GetContent()
        {
            return interlocutor;
        }

    }
}
