/*
 * Main line-of-dialogue node: content text plus indexes into shared static lists of interlocutor
 * names, emotes and stage directions, along with design-time review fields. Before each
 * serialization it refills those lists. Names come from the InterlocutorData nodes and directions
 * from the DialogueLabel nodes of graphs held by the scene's DialogueCore; emotes come from a text
 * file under Assets. The metadata getters rebuild the lists on each call and index into them, so
 * interlocutor and emote must stay within range. After deserialization contentRepeated is
 * refreshed from DialogueIDsSystem.
 */
using System.Collections.Generic;
using System.Linq;
using XNode;
using UnityEngine;

namespace BigOS.Localization.DialogueSystem {
    [NodeTint(45, 45, 45)]
    [NodeWidth(400)]
    public class MonoMessage : DialogueSummaryIDNode, ISerializationCallbackReceiver
    {
        [HideInInspector]
        public bool led;

        [TextArea(1,1)]
        public string stageDirections = "";

        /// <summary>
        /// Static, so every MonoMessage shares these lists, and any instance's serialization
        /// replaces them; the starting values last only until the first load.
        /// </summary>
        public static List<string> TMPList = new List<string>() { "test1", "test2", "test3" };
        [HideInInspector]
        public static List<string> emoteList = new List<string>() { "test1", "test2", "test3" };
        [HideInInspector]
        public static List<string> directionList = new List<string>() { "NONE" };

        /// <summary>
        /// Filled by walking the same InterlocutorData nodes as the name list.
        /// </summary>
        [HideInInspector]
        public static List<Color> colorList = new List<Color>();
        /// <summary>
        /// Index into TMPList, the interlocutor names.
        /// </summary>
        [HideInInspector]
        public int interlocutor;
        /// <summary>
        /// Index into emoteList, one per line of the emotes file.
        /// </summary>
        [HideInInspector]
        public int emote;
        /// <summary>
        /// Index into directionList, where 0 is "NONE".
        /// </summary>
        public int directions;
        
        [TextArea(5, 5)]
        public string content = "";

        [HideInInspector]
        public bool contentRepeated;

        // AT DESIGN TIME
        [HideInInspector]
        public string voiced;
        [HideInInspector]
        public bool nsfw;
        [HideInInspector]
        public string suggestedContent;

        [HideInInspector]
        public bool hasAnError;
        [HideInInspector]
        public bool audioError;
        [HideInInspector]
        public bool grammarError;
        [HideInInspector]
        public string errorNotes;
        [Input] public Empty enter;
        [Output] public Empty exit;

        /// <summary>
        /// Taken from the DialogueCore on first use and kept afterwards.
        /// </summary>
        DTSGraph interlocutorsGraph;
        DTSGraph directionsGraph;
        [HideInInspector]
        public DialogueCore dc;

        public void OnBeforeSerialize()
        {
            // Runs on each Unity serialization of the asset, so the file is read again every time.
            LoadInterlocutors();
            LoadEmotes();
        }

        /// <summary>
        /// Also rebuilds the directions list, not only the names.
        /// </summary>
        public void LoadInterlocutors() {
            TMPList = GetInterlocutors();
            directionList = GetDirections();
        }

        public List<string> GetInterlocutors()
        {
            List<string> result = new List<string>();
            // The DialogueCore is looked up in the open scene once and kept; with none found, the
            // result is empty.
            if (!dc) dc = GameObject.FindObjectOfType<DialogueCore>();
            if (dc)
            {
                if (!interlocutorsGraph) interlocutorsGraph = dc.interlocutorsGraph;
                // Emptying colorList here, without refilling it, makes the next GetColorList call
                // reload the colors.
                colorList = new List<Color>();
                foreach (InterlocutorData id in interlocutorsGraph.GetAllNodesOfType<InterlocutorData>())
                {
                    result.Add(id.interlocutor);
                }
            }
            return result;
        }

        public void LoadColors()
        {
            if (!dc) dc = GameObject.FindObjectOfType<DialogueCore>();
            if (dc)
            {
                if (!interlocutorsGraph) interlocutorsGraph = dc.interlocutorsGraph;
                colorList = new List<Color>();
                foreach (InterlocutorData id in interlocutorsGraph.GetAllNodesOfType<InterlocutorData>())
                {
                    colorList.Add(id.color);
                }
            }
        }

        public List<Color> GetColorList()
        {
            // An empty list, including one just cleared by GetInterlocutors, triggers a reload.
            if (colorList.Count == 0)
            {
                LoadColors();
            }

            return colorList;
        }


        public void LoadEmotes() {
            emoteList = GetEmotes();
        }

        public List<string> GetEmotes()
        {
            // A relative path, resolved from the process working directory.
            string emotesFile = "Assets/DraneVioConfig/EmotesForDialogueSystem.txt";
            using (var reader = new System.IO.StreamReader(emotesFile))
            {
                // Each line is one emote, blank lines and a trailing empty line included, so emote
                // counts lines of the file whatever line endings it uses.
                return reader.ReadToEnd().Split(new[] { "\r\n", "\r", "\n" }, System.StringSplitOptions.None).ToList();
            }
        }
        public List<string> GetDirections()
        {
            if (!dc) dc = GameObject.FindObjectOfType<DialogueCore>();
            if (dc)
            {
                if (!directionsGraph) directionsGraph = dc.directionsGraph;
                // Rebuilt with "NONE" at position 0; with no DialogueCore the previous static list
                // is returned unchanged.
                directionList = new List<string>();
                directionList.Add("NONE");
                // A null result counts as no labels. Labels sort by their index field, and their
                // positions become the direction numbers. For example, labels with index 5 and 2
                // give ["NONE", label 2, label 5], so directions 1 means label 2.
                foreach (DialogueLabel id in (directionsGraph.GetAllNodesOfType<DialogueLabel>() ?? new List<DialogueLabel>()).OrderBy(p=>p.index).ToList())
                {
                    directionList.Add(id.content);
                }
            }
            return directionList;
        }
        public void AddDirection(string directionToAdd, out int indexNumber)
        {
            indexNumber = 0;

        }

        public void OnAfterDeserialize()
        {
            // Recomputed on every load, so the flag follows the current content.
            if (DialogueIDsSystem.IsContentRepeated(content))
            {
                contentRepeated = true;
            }
            else
            {
                contentRepeated = false;
            }
        }

        public void RepraceEntry()
        {
            Debug.Log("replace");
        }

        public override System.Object GetValue(NodePort port)
        {
            return null;
        }

        public override string GenerateMetadata()
        {
            // Reads the file and the interlocutor graph again on every call. For example,
            // interlocutor 0 named "A", emote 2 and empty stageDirections give "Dialogue: G
            // Interlocutor: A Emote: " followed by the file's third line. Stage directions of one
            // character or fewer are left out.
            return "Dialogue: " + graph.name + " Interlocutor: " + GetInterlocutors()[interlocutor] + " Emote: " + GetEmotes()[emote] +  (stageDirections.Length > 1 ? " Stage Directions: " + stageDirections : ""); 
        }
        public override string GetDialogueMetadata()
        {
            return graph.name;
        }
        public override string GetInterlocutorMetadata()
        {
            return GetInterlocutors()[interlocutor];
        }
        public override string GetEmoteMetadata()
        {
            return GetEmotes()[emote];
        }
        public override string GetDirectionsMetadata()
        {

            List <string> dirList = GetDirections();

            // 0 is "NONE" and out-of-range values fall through, so only a chosen label takes
            // precedence over the free-text stageDirections. That text must be longer than one
            // character to count.
            if(directions >0 && directions < dirList.Count)
            {
                return dirList[directions];
            }
            else
            {
                if(stageDirections.Length > 1)
                {
                    return stageDirections;
                }
                else
                {
                    return "";
                }
            }           
        }

        /// <summary>
        /// Combines content, emote and directions into one int that usually changes when any of
        /// them is edited, though different triples can still collide. Multiplication wraps around
        /// on overflow in C#'s default unchecked context. For example, emote 0 with directions 2
        /// gives 1 × hash × 3.
        /// </summary>
        public int GetQAHash()
        {
            // Emote and directions count from 1 here, so a zero index still leaves the content in
            // the hash.
            return (emote + 1)*content.GetHashCode()*(directions + 1);
        }

        public void AcceptSuggestion() {
        }
        public void DiscardSuggestion() {
        }
        public void SubmitSuggestion(string incoming)
        {
        }

        public override string GetContent()
        {
            return content;
        }

    }
}
