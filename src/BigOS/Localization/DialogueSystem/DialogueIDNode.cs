/*
 * Abstract ID-bearing dialogue node base adding left and right emote integers.
 */
namespace BigOS.Localization.DialogueSystem
{
    public abstract class DialogueIDNode : DialogueSummaryIDNode
    {
        public int emoteL;
        public int emoteR;
    }
};
