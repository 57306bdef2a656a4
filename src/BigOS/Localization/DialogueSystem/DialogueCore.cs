/*
 * Queries the dialogue graphs held by a DTSGraphCollector and drives DialogueIDsSystem, which
 * keeps the ID dictionary and the dialogue source. Lookups scan every graph and node in collector
 * order. A six-character signature is turned into a uint by IDHelper.ToUint and matched against a
 * node's first, second or third ID. The walks follow xNode port connections from Start nodes
 * depth-first. The line and ID listings follow only an If's exitFalse branch, while
 * GetDataFromGraph registers nodes from both branches. The walkedNodes set is shared by one
 * registration walk and is reset when that walk starts at level 0.
 */
using Medicine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XNode;

namespace BigOS.Localization.DialogueSystem
{
    [Register.Single]
    [DefaultExecutionOrder(-1)]
    public class DialogueCore : MonoBehaviour
    {
        #region Variables and consts
        /// <summary>
        /// Handed to RecreateDialogueSource when the dialogue source is rebuilt in
        /// GenerateDialoguesFromGraph.
        /// </summary>
        public List<Node> startNodes;
        /// <summary>
        /// Holds the InterlocutorData nodes that GetInterlocutorList turns into speaker names.
        /// </summary>
        public DTSGraph interlocutorsGraph;
        public DTSGraph directionsGraph;
        public AvailableLanguages AvailableLanguages;
        public string dialoguesRoot = "Config/Dialogues";
        public DTSGraphCollector _graphCollector;
        /// <summary>
        /// Nodes already registered during the current GetDataFromGraph walk. HashSet.Add returns
        /// false for a repeat, so a node reached by two paths, or through a cycle, is registered
        /// once.
        /// </summary>
        private HashSet<Node> walkedNodes = new HashSet<Node>();

        [Inject.Single]
        public DialogueIDsSystem dialogueIDsSystem => RuntimeHelpers.Singleton<DialogueIDsSystem>.GetInstance();

        /// <summary>
        /// Reads and writes the collector's list directly, so _graphCollector must be assigned
        /// before any query here runs.
        /// </summary>
        public List<DTSGraph> dtsGraphs { get { return _graphCollector.graphs; } set { _graphCollector.graphs = value; } }
        #endregion

        #region Unity Callbacks
        public static List<DTSGraph> DTSGraphs = new List<DTSGraph>();

        void Awake()
        {
        }


        #endregion
        #region Methods
        /// <summary>
        /// Adds a graph once when any of its MonoMessage nodes has this interlocutor index; the
        /// Contains check stops a graph where the speaker has many lines from being added
        /// repeatedly. It returns null when the collector holds no graphs, and an empty list when
        /// graphs exist but none match.
        /// </summary>
        public List<DTSGraph> GetDialoguesWithSpecificInterlocutor(int interlocutorIndex)
        {
            List<DTSGraph> graphsWithSpecificInterlocutor = new List<DTSGraph>();
            if (dtsGraphs.Count > 0)
            {
                foreach (var graph in dtsGraphs)
                {//za kazdym grafem viva czyli ditalogiem w pliku puszczaj kod ponizej
                    foreach (var node in graph.nodes)
                    {//teraz pojedynczy node czyli message (linijka w dialogu)

                        if ((node is MonoMessage) && ((node as MonoMessage).interlocutor == interlocutorIndex &&
                            !graphsWithSpecificInterlocutor.Contains(graph)))
                            graphsWithSpecificInterlocutor.Add(graph);
                    }
                }
            }
            else
            {
                Debug.Log("DTSGraphs not generated!");
                return null;
            }
            return graphsWithSpecificInterlocutor;
        }

        /// <summary>
        /// Keeps graphs whose graphType is Dialogue. Like the interlocutor query, it returns null
        /// rather than an empty list when no graphs are loaded.
        /// </summary>
        public List<DTSGraph> GetJustDialogues()
        {
            List<DTSGraph> onlyDialogues = new List<DTSGraph>();
            if (dtsGraphs.Count > 0)
            {
                foreach (var graph in dtsGraphs)
                {
                    if (graph.graphType == DTSGraph.GraphType.Dialogue)
                        onlyDialogues.Add(graph);
                }
            }
            else
            {
                Debug.Log("DTSGraphs not generated!");
                return null;
            }
            return onlyDialogues;
        }

        /// <summary>
        /// Any signature that is not exactly six characters long gives null before conversion. It
        /// matches only a MonoMessage's id and returns the first hit in collector order, or null
        /// without logging.
        /// </summary>
        public MonoMessage GetMonoMessage(string signature)
        {
            if (signature.Length != 6)
                return null;
            uint id = IDHelper.ToUint(signature);
            if (dtsGraphs.Count > 0)
            {
                foreach (var graph in dtsGraphs)
                {
                    foreach (var node in graph.nodes)
                    {
                        if (node is MonoMessage)
                        {
                            MonoMessage TrueNode = (node as MonoMessage);
                            if (TrueNode.id == id)
                                return TrueNode;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The graph is returned when a DialogueSummaryIDNode's first ID matches, or its second or
        /// third ID matches and that node reports a double or triple entry. A null or wrong-length
        /// signature returns null silently; a well-formed one that matches nothing is logged as an
        /// error.
        /// </summary>
        public DTSGraph GetGraphOfThisID(string signature)
        {
            if (signature == null || signature.Length != 6)
                return null;
            uint id = IDHelper.ToUint(signature);
            if (dtsGraphs.Count > 0)
            {
                foreach (var graph in dtsGraphs)
                {
                    foreach (var node in graph.nodes)
                    {
                        if (node is DialogueSummaryIDNode)
                        {
                            DialogueSummaryIDNode TrueNode = (node as DialogueSummaryIDNode);
                            if (TrueNode.GetID() == id || (TrueNode.DoubleLocEntry() && TrueNode.GetSecondID() == id) || (TrueNode.TripleLocEntry() && TrueNode.GetThirdID() == id))
                                return graph;
                        }
                    }
                }
            }
            Debug.LogError("Was not able to find signature: \"" + signature + "\" anywhere");
            return null;
        }

        /// <summary>
        /// The match is by substring and the first graph in collector order wins, so "Intro" would
        /// also return a graph named "Intro_Extra" if it comes first.
        /// </summary>
        public DTSGraph GetGraphWithThisName(string name)
        {
            if (dtsGraphs.Count > 0)
            {
                foreach (var graph in dtsGraphs)
                {
                    if (graph.name.Contains(name))
                        return graph;
                }
            }
            Debug.LogError("Was not able to find graph: \"" + name + "\" anywhere");
            return null;
        }

        /// <summary>
        /// Uses the same three-ID rule as GetGraphOfThisID, but returns the matching node itself,
        /// and finding nothing gives null without logging.
        /// </summary>
        public DialogueSummaryIDNode GetDialogueIDNode(uint id)
        {
            if (dtsGraphs.Count > 0)
            {
                foreach (var graph in dtsGraphs)
                {
                    foreach (var node in graph.nodes)
                    {
                        if (node is DialogueSummaryIDNode)
                        {
                            DialogueSummaryIDNode TrueNode = (node as DialogueSummaryIDNode);
                            if (TrueNode.id == id)
                                return TrueNode;
                            if (TrueNode.DoubleLocEntry() && TrueNode.GetSecondID() == id)
                                return TrueNode;
                            if (TrueNode.TripleLocEntry() && TrueNode.GetThirdID() == id)
                                return TrueNode;
                        }
                    }
                }
            }
            return null;
        }

        public List<Language> GetLanguageList()
        {
            // The list comes from DialogueIDsSystem's availableLanguages, not from this
            // component's AvailableLanguages field.
            return dialogueIDsSystem.availableLanguages.availableLanguages;
        }

        public List<string> GetInterlocutorList()
        {
            List<string> InterlocutorsPhrases = new List<string>();
            // Result position equals InterlocutorData.index: for each i it picks the node whose
            // index is i. This lets MonoMessage.interlocutor index the list directly. With no
            // interlocutor nodes it returns null.
            List<InterlocutorData> tmpInterlocutors = interlocutorsGraph.GetAllNodesOfType<InterlocutorData>();
            if (tmpInterlocutors == null || tmpInterlocutors.Count == 0) return null;
            for (int i = 0; i < tmpInterlocutors.Count; i++)
            {
                var currentinterlocutor = tmpInterlocutors.Where((p) => p.index == i).FirstOrDefault();
                InterlocutorsPhrases.Add(currentinterlocutor.GetContent());
            }
            return InterlocutorsPhrases;
        }

        public void GetAllGraphs()
        {
            // Sets only the static DTSGraphs reference; the collector's list behind dtsGraphs is
            // unchanged.
            DTSGraphs = null;  
        }

        /// <summary>
        /// Rebuilds the id registry and the dialogue source from the collector's graphs.
        /// </summary>
        public void GenerateDialoguesFromGraph()
        {
            // Order matters: the ID dictionary is rebuilt first, then the source is emptied and
            // filled again from the same graphs and startNodes.
            dialogueIDsSystem.RecreateIDsDictionary(true, dtsGraphs);
            dialogueIDsSystem.ClearDialogueSource();
            dialogueIDsSystem.RecreateDialogueSource(true, dtsGraphs, startNodes);
        }

        public void ImportDataFromSpreadsheet(bool runtime)
        {

            dialogueIDsSystem.ImportFromSpreadsheet(runtime);
        }

        public void ImportDataFromSpreadsheetTest(bool runtime)
        {
            dialogueIDsSystem.ImportFromSpreadsheetTest(runtime);
        }
        /// <summary>
        /// Only asks DialogueIDsSystem for the update date; any import decision happens inside that
        /// call.
        /// </summary>
        public void MaybeImportDataFromSpreadsheet(bool runtime)
        {
            dialogueIDsSystem.GetUpdateDate(runtime);
        }

        /// <summary>
        /// Returns level dashes, e.g. level 3 gives "---".
        /// </summary>
        private string GetIndentation(int level)
        {
            string indentation = "";
            for (int i = 0; i < level; i++)
            {
                indentation += "-";
            }
            return indentation;
        }

        public List<string> GetDialogueLines(DTSGraph graph, List<string> interlocutors, Language lang)
        {
            List<string> arrayLines = new List<string>();
            // Only the first entry of GetStarts is used. If it is not a Start, the cast yields
            // null and the method returns an empty list.
            Start node = graph.GetStarts()[0] as Start;
            if (node)
            {
                GetStringDialogueDataFromGraph(node.GetOutputPort("exit"), 0, ref arrayLines,interlocutors, lang);
            }
            return arrayLines;
        }

        /// <summary>
        /// Unlike GetDialogueLines, this walks from every Start node in the graph and appends all
        /// their IDs into one list in depth-first order.
        /// </summary>
        public List<uint> GetDialogueIDs(DTSGraph graph)
        {
            List<uint> arrayLines = new List<uint>();
            foreach (var node in graph.nodes)
            {               
                if (node is Start)
                {
                    GetIDDialogueDataFromGraph(node.GetOutputPort("exit"), 0, ref arrayLines);
                }
            }
            return arrayLines;
        }

        /// <summary>
        /// Depth-first: a MonoMessage adds its id and continues through exit, and an If continues
        /// only through exitFalse. Any other node type ends that branch. The level value only grows
        /// with depth and does not change the result.
        /// </summary>
        private void GetIDDialogueDataFromGraph(NodePort nodeport, int level, ref List<uint> IdList)
        {
            // Iterate through all output connections.
            foreach (NodePort connection in nodeport.GetConnections())
            {
                if (connection.node is MonoMessage)
                {

                    IdList.Add((connection.node as MonoMessage).id);

                    NodePort curport = connection.node.GetOutputPort("exit");
                    if (curport.ConnectionCount > 0)
                    {
                        GetIDDialogueDataFromGraph(curport, level + 1, ref IdList);
                    }
                }
                else if (connection.node is If)
                {   //Tutaj na false bo tylko "TAK" tłumaczymy
                    NodePort curportf = connection.node.GetOutputPort("exitFalse");
                    if (curportf.ConnectionCount > 0)
                    {
                        GetIDDialogueDataFromGraph(curportf, level + 1, ref IdList);
                    }
                }
            }
        }


        /// <summary>
        /// Walks the graph the same way as the ID walk, but adds one formatted line per
        /// MonoMessage. The speaker name is interlocutors[node.interlocutor], so the list must be
        /// ordered by interlocutor index, as GetInterlocutorList returns it. The text is looked up
        /// by message id and the language's index.
        /// </summary>
        private void GetStringDialogueDataFromGraph(NodePort nodeport, int level, ref List<string> dialogueList, List<string> interlocutors, Language lang)
        {
            // Iterate through all output connections.
            foreach (NodePort connection in nodeport.GetConnections())
            {
                if (connection.node is MonoMessage)
                {
                        string resultText = dialogueIDsSystem.GetContentByIdAndLanguage((connection.node as MonoMessage).id, dialogueIDsSystem.GetLangIndex(lang));                 
                        string line = " ";
                        // The node's own stageDirections only decides whether brackets appear. The
                        // bracketed text is the translated directions fetched by id, giving e.g.
                        // "Anna: (quietly) Hello".
                        if (string.IsNullOrEmpty((connection.node as MonoMessage).stageDirections))
                        {   // Without brackets
                            line = interlocutors[(connection.node as MonoMessage).interlocutor] + ": " + resultText;
                        }
                        else
                        {   // With brackets
                            line = interlocutors[(connection.node as MonoMessage).interlocutor] + ": (" + dialogueIDsSystem.GetTranslatedDirectionsByIdAndLanguage((connection.node as MonoMessage).id, dialogueIDsSystem.GetLangIndex(lang)) + ") " + resultText;
                        }
                        dialogueList.Add(line);

                        NodePort curport = connection.node.GetOutputPort("exit");
                        if (curport.ConnectionCount > 0)
                        {
                            GetStringDialogueDataFromGraph(curport, level + 1, ref dialogueList, interlocutors, lang);
                        }                  
                }
                else if (connection.node is If)
                {   //Tutaj na false bo tylko "TAK" tłumaczymy
                    NodePort curportf = connection.node.GetOutputPort("exitFalse");
                    if (curportf.ConnectionCount > 0)
                    {
                        GetStringDialogueDataFromGraph(curportf, level + 1, ref dialogueList, interlocutors, lang);
                    }
                }
            }
        }

        /// <summary>
        /// Walks every branch, both exitTrue and exitFalse of If, registering each
        /// DialogueSummaryIDNode in the ID dictionary and in the dialogue source. A node already
        /// walked from this start is not walked again, so a cycle in the graph ends there.
        /// </summary>
        public void GetDataFromGraph(NodePort port, int level)
        {
            // A call at level 0 starts a new walk; recursive calls pass level + 1, so the visited
            // set lasts across the whole walk. Starting a walk at any other level keeps the
            // previous walk's visited nodes.
            if (level == 0) walkedNodes.Clear();

            //mały komentarz odnośnie portów:
            // exit jest general portem output - wszystkie nody mają out.exit, to nie wymaga uwagi
            // exitTrue jest portem tako-output zarezerwowany jedynie dla nodea typu BranchingNode, oznacza on taką sytuacje
            // która dalej rozwija dialog na ścieżkę true-a lub false-a
            // exitFalse jest portem output dla noda BranchingNode i nie tylko, który oznacza brak jakichkolwiek tłumaczeń
            // poprostu output wydarzeń, które nie wymagają tłumaczenia, np. animacje kamery
            // natomiast dla BranchingTranslationNode exitFalse jest używane do rozwinięcia tłumaczenia dialogu w wariancie
            // false a exitTrue reprezentuje aktywacje wariant true-e rozwinięcia dialogu

            foreach (NodePort connection in port.GetConnections())
            {
                // A Start reached through a connection is only logged; its outputs are not
                // followed.
                if (connection.node is Start)
                {
                    Debug.Log("start");
                }
                else if (connection.node is DialogueSummaryIDNode)
                {
                    // An already visited node is skipped together with everything after it, which
                    // is what stops cycles.
                    if (!walkedNodes.Add(connection.node)) continue;
                    DialogueSummaryIDNode TrueNode = (connection.node as DialogueSummaryIDNode);

                    Debug.Log("[level: " + level + "] ID NODE: " + TrueNode.GetContent());

                    dialogueIDsSystem.AddToIDsDictionary(TrueNode);
                    dialogueIDsSystem.AddDialLocEntryToDialogueSource(TrueNode);

                    NodePort curport = connection.node.GetOutputPort("exit");
                    // This is the only branch that also tolerates a node without an exit port.
                    if (curport != null && curport.ConnectionCount > 0)
                    {
                        GetDataFromGraph(curport, level + 1);
                    }
                }
                else if (connection.node is Thru)
                {
                    NodePort curport = connection.node.GetOutputPort("exit");
                    if (curport.ConnectionCount > 0)
                    {
                        GetDataFromGraph(curport, level + 1);
                    }
                }else if (connection.node is If)
                {
                    // Both branches are registered here, unlike the line and ID listings, which
                    // follow only exitFalse.
                    NodePort curporttrue = connection.node.GetOutputPort("exitTrue");
                    NodePort curportfalse = connection.node.GetOutputPort("exitFalse");
                    if (curporttrue.ConnectionCount > 0)
                    {
                        GetDataFromGraph(curporttrue, level + 1);
                    }

                    if (curportfalse.ConnectionCount > 0)
                    {
                        GetDataFromGraph(curportfalse, level + 1);
                    }
                }
                else
                {
                    // Any other node type is passed through by following its exit port, the same
                    // as Thru.
                    NodePort curport = connection.node.GetOutputPort("exit");
                    if (curport.ConnectionCount > 0)
                    {
                        GetDataFromGraph(curport, level + 1);
                    }
                }
            }
        }

        public void DebugIDsDictionary()
        {
            // Rebuilds the dictionary with the flag set to false, then logs the count and every id
            // with its content from the static IDsDictionary.
            dialogueIDsSystem.RecreateIDsDictionary(false, dtsGraphs);
            Debug.Log("IDsDictionary count:" + DialogueIDsSystem.IDsDictionary.Count);
            foreach (KeyValuePair<uint, DialLocEntry> entry in DialogueIDsSystem.IDsDictionary)
            {
                Debug.Log("[ID:" + entry.Key + "] " + entry.Value.content);
            }
        }
        #endregion
    }
}
