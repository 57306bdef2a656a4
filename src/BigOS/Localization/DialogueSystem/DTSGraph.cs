/*
 * A node graph of dialogue that can be queried for nodes by type or ID and flattened into text for
 * translation prompts. Flattening runs in a fixed order: MarchDialogueTree records the content
 * nodes reachable from the first Start into _connectedNodes, ProducePaths turns them into every
 * root-to-leaf path in _dialoguePaths, and ConvertAllPathsToSolvedDialoguePath turns the paths
 * into per-line entries in _solvedData and a signature-deduplicated _solvedDataDistinct.
 * GiveMeAPromptForSolvedData then joins name guidance, the PromptMetadata context and one line per
 * entry. Because the march skips nodes already recorded and ProducePaths consumes fork lists,
 * every method here that produces paths first empties _connectedNodes and marches again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using XNode;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;


namespace BigOS.Localization.DialogueSystem
{
    [CreateAssetMenu(fileName = "DialogueGraph", menuName = "BigOS/Localization/DTS Graph", order = 1)]
    public class DTSGraph : NodeGraph
    {
        /// <summary>
        /// Rebuilt from scratch by GetStarts and GetStart on each call; it only holds the latest
        /// result.
        /// </summary>
        private List<Node> startNodes;
        public bool isFresh;
        public bool disabled;
        public GraphType graphType;
        public int storedhash;
        public int currentQaHash;
        public int signedQaHash;
        public string dateOfQaHashSigning;


        public List<Node> GetStarts()
        {
            startNodes = new List<Node>();
            foreach (var node in nodes)
                if (node is Start)
                    startNodes.Add(node);
            return startNodes;
        }

        /// <summary>
        /// Same scan as GetStarts, returning only the first Start in node order, or null when there
        /// is none.
        /// </summary>
        public Node GetStart()
        {
            startNodes = new List<Node>();
            foreach (var node in nodes)
                if (node is Start)
                    startNodes.Add(node);
            if (startNodes.Count > 0) return startNodes[0];
            return null;
        }

        /// <summary>
        /// DialogueLabel derives from Summary, so whichever Summary or label comes first in node
        /// order is returned; a missing one is logged as an error and null comes back.
        /// </summary>
        public Summary GetSummary()
        {
            var returnSummary = nodes.FirstOrDefault(p => p is Summary) as Summary;
            if (returnSummary == null) Debug.LogError(name + " does not have a summary");
            return returnSummary;
        }

        /// <summary>
        /// Labels come back sorted by index ascending; with none, a warning is logged and null, not
        /// an empty list, is returned.
        /// </summary>
        public List<DialogueLabel> GetLabels()
        {
            var returnLabels = new List<DialogueLabel>();
            foreach (var node in nodes)
                if (node is DialogueLabel)
                    returnLabels.Add(node as DialogueLabel);


            if (returnLabels.Count == 0)
            {
                Debug.LogWarning("No Labels in " + name);

                return null;
            }

            returnLabels = returnLabels.OrderBy(p => p.index).ToList();
            return returnLabels;
        }

        /// <summary>
        /// Matches the label's index field, not its position in the list; null when there are no
        /// labels or no match.
        /// </summary>
        public DialogueLabel GetLabel(int labelId)
        {
            var labelList = GetLabels();
            if (labelList == null) return null;

            var label = labelList.FirstOrDefault(p => p.index == labelId);
            if (label != null) return labelList.FirstOrDefault(p => p.index == labelId);

            return null;
        }
        /// <summary>
        /// First node assignable to T in node order, so subclasses of T match too; null when none.
        /// </summary>
        public T GetNodeOfType<T>() where T : DialogueNode
        {
            foreach (var node in nodes)
                if (node is T) return node as T;

            return default;
        }

        /// <summary>
        /// Returns null instead of an empty list when nothing matches, which is why callers here
        /// test for null before Count.
        /// </summary>
        public List<T> GetAllNodesOfType<T>() where T : DialogueNode
        {
            var returnList = new List<T>();
            foreach (var node in nodes)
                if (node is T)
                    returnList.Add(node as T);

            if (returnList.Count == 0) return null;

            return returnList;
        }

        /// <summary>
        /// Reads skillID from each SkillDefinition wired to the exit port, in connection order;
        /// other node types are ignored, and no exit port gives an empty list.
        /// </summary>
        public static List<int> GetAvailableSkillsFromSkillInt(DialogueNode skillNode)
        {
            var returnList = new List<int>();
            var port = skillNode.GetOutputPort("exit");
            if (port != null)
            {
                foreach (var connection in port.GetConnections())
                    if (connection.node is SkillDefinition)
                        returnList.Add((connection.node as SkillDefinition).skillID);
                return returnList;
            }

            return returnList;
        }

        public static List<SkillDefinition> GetAvailableSkillsFromSkill(DialogueNode skillNode)
        {
            var returnList = new List<SkillDefinition>();
            var port = skillNode.GetOutputPort("exit");
            foreach (var connection in port.GetConnections())
                if (connection.node is SkillDefinition)
                    returnList.Add(connection.node as SkillDefinition);

            return returnList;
        }

        /// <summary>
        /// A node matches on its primary id or the second or third ID it reports, so a card is
        /// found by any of its three entries; the first match in node order wins.
        /// </summary>
        public DialogueSummaryIDNode GetNodeWithID(uint i)
        {
            foreach (var node in nodes)
                if (node is DialogueSummaryIDNode)
                    if ((node as DialogueSummaryIDNode).id == i ||
                        (node as DialogueSummaryIDNode).GetSecondID() == i ||
                        (node as DialogueSummaryIDNode).GetThirdID() == i)
                        return node as DialogueSummaryIDNode;
            return null;
        }

        public MonoMessage GetMonoMessageWithID(uint i)
        {
            foreach (var node in nodes)
                if (node is MonoMessage)
                    if ((node as MonoMessage).id == i)
                        return node as MonoMessage;
            return null;
        }

        /// <summary>
        /// Position i holds the content of the InterlocutorData whose index is i, so indices are
        /// expected to run from 0 to count-1 without gaps. Null when there are no interlocutors.
        /// </summary>
        public List<string> GetInterlocutorNamesList()
        {
            var names = new List<string>();
            var interlocutors = this.GetAllNodesOfType<InterlocutorData>();
            if (interlocutors == null || interlocutors.Count == 0) return null;
            for (var i = 0; i < interlocutors.Count; i++)
            {
                var interlocutor = interlocutors.FirstOrDefault(p => p.index == i);
                names.Add(interlocutor.GetContent());
            }

            return names;
        }

        public void AddLabelToGraph(string contentToAdd, string metadata)
        {
        }

        /// <summary>
        /// Sums string hash codes of MonoMessage and Answer contents; addition ignores node order,
        /// and sums past int range wrap in C#'s default unchecked context.
        /// </summary>
        public int GetCurrentNodeIdHash()
        {
            var hash = 0;

            foreach (var node in nodes)
            {
                if (node is MonoMessage)
                {
                    var casted = node as MonoMessage;
                    hash += casted.content.GetHashCode();
                }

                if (node is Answer)
                {
                    var casted = node as Answer;
                    if (casted)
                        if (casted.content != null)
                            hash += casted.content.GetHashCode();
                }
            }

            return hash;
        }

        [ContextMenu("see if fresh")]
        public void SeeIfFresh(PromptMetadata.TargetsContentEnum extractionType)
        {
        }

        /// <summary>
        /// With no Start, or with any SkillDefinition present, solved data comes from
        /// BigosGraphHelper.ProduceDataFromAllIDNodes over all nodes instead of a path walk;
        /// otherwise the tree is walked from the first Start with language index 0. The prompt is
        /// logged for language index 1.
        /// </summary>
        [ContextMenu("MarchDialogueTree")]
        public void ReturnAllPossibleDialoguePathsDebug()
        {
            if (_connectedNodes == null) _connectedNodes = new List<ConnectedNode>();
            _connectedNodes.Clear();
            var start = GetStart();
            if (start == null || nodes.Any(item => item is SkillDefinition))
                _solvedDataDistinct = BigosGraphHelper.ProduceDataFromAllIDNodes(nodes, 0);
            else
            {
                var outX = start.GetOutputPort("exit");
                var port = start.GetOutputPort("exit");
                MarchDialogueTree(port, 0);
                ProducePaths(_connectedNodes[0]);
                ConvertAllPathsToSolvedDialoguePath(_dialoguePaths, 0, false);
            }

            Debug.Log(GiveMeAPromptForSolvedData(_solvedDataDistinct, 1, "Please translate this dialogue into polish"));
        }

        /// <summary>
        /// One entry per Answer in node order, with content and IDs signature, without walking any
        /// path.
        /// </summary>
        public List<SolvedDialoguePathData> GeturnAllAnswers()
        {
            var returnList = new List<SolvedDialoguePathData>();

            foreach (var node in nodes)
                if (node is Answer)
                {
                    var castedNode = node as Answer;
                    var scriptableObject = new SolvedDialoguePathData();
                    scriptableObject.content = castedNode.GetContent();
                    scriptableObject.directions = "";
                    scriptableObject.signature = castedNode.GetIDS();
                    scriptableObject.interlocutor = "";
                    returnList.Add(scriptableObject);
                }

            return returnList;
        }

        /// <summary>
        /// Without a Start it falls back to one entry per DialogueSummaryIDNode in node order,
        /// content only and empty signature; with a Start it walks from the first one and returns
        /// the deduplicated entries for language lang.
        /// </summary>
        public List<SolvedDialoguePathData> GetSolvedDialogueDataForPDF(int lang)
        {
            Debug.Log("working with graph " + name);
            if (_connectedNodes == null) _connectedNodes = new List<ConnectedNode>();
            _connectedNodes.Clear();
            var startNodesOfType = GetAllNodesOfType<Start>();
            var startNode = startNodesOfType != null ? startNodesOfType[0] : null;
            if (startNode == null)
            {
                var returnList = new List<SolvedDialoguePathData>();
                foreach (var node in nodes)
                    if (node is DialogueSummaryIDNode)
                    {
                        var castedNode = node as DialogueSummaryIDNode;
                        var scriptableObject = new SolvedDialoguePathData();
                        scriptableObject.content = castedNode.GetContent();
                        scriptableObject.directions = "";
                        scriptableObject.signature = "";
                        scriptableObject.interlocutor = "";
                        returnList.Add(scriptableObject);
                    }

                return returnList;
            }

            MarchDialogueTree(startNode.GetOutputPort("exit"), 0);
            ProducePaths(_connectedNodes[0]);
            ConvertAllPathsToSolvedDialoguePath(_dialoguePaths, lang, false);
            return _solvedDataDistinct;
        }

        /// <summary>
        /// Walks from the first Start with language index 0 and maps each distinct entry's
        /// signature, the separator's empty one included, to a MonoMessage through
        /// DialogueCore.GetMonoMessage, keeping entry order.
        /// </summary>
        public List<MonoMessage> GatherMonoMessagesForDiagnostics()
        {
            if (_connectedNodes == null) _connectedNodes = new List<ConnectedNode>();
            _connectedNodes.Clear();
            var returnList = new List<MonoMessage>();
            MarchDialogueTree(GetStart().GetOutputPort("exit"), 0);
            ProducePaths(_connectedNodes[0]);
            ConvertAllPathsToSolvedDialoguePath(_dialoguePaths, 0, false);
            var core = FindObjectOfType<DialogueCore>();
            foreach (var solvedDialoguePath in _solvedDataDistinct)
            {
                returnList.Add(core.GetMonoMessage(solvedDialoguePath.signature));
            }

            return returnList;
        }

        public void RemoveEntriesMarkedAsAlreadyTranslated()
        {
            
        }

        public string GetSolvedPromptOfJustTheDialogue(int lang)
        {
            // Assumes that a Start exists.
            if (_connectedNodes == null) _connectedNodes = new List<ConnectedNode>();
            _connectedNodes.Clear();
            MarchDialogueTree(GetAllNodesOfType<Start>()[0].GetOutputPort("exit"), 0);
            ProducePaths(_connectedNodes[0]);
            ConvertAllPathsToSolvedDialoguePath(_dialoguePaths, lang, false);
            return GiveMeAPromptForSolvedData(_solvedDataDistinct, lang, "", true);
        }

        /// <summary>
        /// Content of the first PromptMetadata node, or an empty string when the graph has none.
        /// </summary>
        public string GetMetadataIfExists()
        {
            string returnValue = "";
            var metadataNodes = this.GetAllNodesOfType<PromptMetadata>();
            if (metadataNodes != null)
            {
                returnValue = metadataNodes[0].content;
            }

            return returnValue;
        }

        /// <summary>
        /// A fresh _connectedNodes list has the same effect as clearing it; the returned list is
        /// the _dialoguePaths field itself.
        /// </summary>
        public List<DialoguePath> GetAllDialoguePaths()
        {
            _connectedNodes = new List<ConnectedNode>();
            MarchDialogueTree(GetAllNodesOfType<Start>()[0].GetOutputPort("exit"), 0);
            ProducePaths(_connectedNodes[0]);
            return _dialoguePaths;
        }


        //data
        private List<ConnectedNode> _connectedNodes;
        /// <summary>
        /// Every root-to-leaf path from the latest ProducePaths call.
        /// </summary>
        private List<DialoguePath> _dialoguePaths;
        /// <summary>
        /// Entries of all paths concatenated, so a line shared by several paths appears once per
        /// path.
        /// </summary>
        private List<SolvedDialoguePathData> _solvedData;
        /// <summary>
        /// The same entries reduced to one per signature; prompts, PDF data and diagnostics read
        /// this list.
        /// </summary>
        private List<SolvedDialoguePathData> _solvedDataDistinct;

        //marching methods
        public void MarchDialogueTree(NodePort port, int level)
        {
            // Depth-first walk over the connections of port. EmptyMessage, Thru and If nodes are
            // passed through without being recorded, with both If branches walked, and a Start met
            // here is only logged. MonoMessage, Message, Answer and SkillDefinition nodes are
            // recorded before their own exit is walked, so entry 0 is the first content node
            // reached. level counts recursion steps, pass-through nodes included.
            foreach (var connection in port.GetConnections())
                if (connection.node is Start)
                {
                    Debug.LogError("Start connected to Start. WFT?");
                }
                else if (connection.node is EmptyMessage || connection.node is Thru)
                {
                    var emptyMessageExitPort = connection.node.GetOutputPort("exit");
                    if (emptyMessageExitPort.ConnectionCount > 0) MarchDialogueTree(emptyMessageExitPort, level + 1);
                }
                else if (connection.node is If)
                {
                    var ifExitTrue = connection.node.GetOutputPort("exitTrue");
                    var ifExitFalse = connection.node.GetOutputPort("exitFalse");
                    if (ifExitTrue.ConnectionCount > 0) MarchDialogueTree(ifExitTrue, level + 1);
                    if (ifExitFalse.ConnectionCount > 0) MarchDialogueTree(ifExitFalse, level + 1);
                }
                else if (connection.node is MonoMessage || connection.node is Message || connection.node is Answer ||
                         connection.node is SkillDefinition)
                {
                    // A node already recorded is not walked again, so a line that leads back to an
                    // earlier one ends the walk there.
                    if (_connectedNodes.Any(p => p.Node == connection.node)) continue;
                    var currentNode = new ConnectedNode();
                    currentNode.Node = connection.node as DialogueNode;
                    var outputPort = connection.node.GetOutputPort("exit");
                    currentNode.OutNodes = new List<DialogueSummaryIDNode>();
                    // OutNodes holds the content nodes that follow, resolved through one
                    // intermediate Thru, EmptyMessage or If, so ProducePaths can step straight
                    // from record to record.
                    if (outputPort != null)
                        foreach (var outConnection in outputPort.GetConnections())
                        {
                            if (outConnection.node is Thru || outConnection.node is EmptyMessage)
                            {
                                foreach (var c in outConnection.node.GetOutputPort("exit").GetConnections())
                                    currentNode.OutNodes.Add(c.node as DialogueSummaryIDNode);
                            }
                            else if (outConnection.node is If)
                            {
                                // Only the first connection of each linked If branch is kept.
                                if (outConnection.node.GetOutputPort("exitTrue").ConnectionCount > 0)
                                    currentNode.OutNodes.Add(outConnection.node.GetOutputPort("exitTrue").GetConnections()[0]
                                        .node as DialogueSummaryIDNode);
                                if (outConnection.node.GetOutputPort("exitFalse").ConnectionCount > 0)
                                    currentNode.OutNodes.Add(outConnection.node.GetOutputPort("exitFalse").GetConnections()[0]
                                        .node as DialogueSummaryIDNode);
                            }
                            else
                            {
                                currentNode.OutNodes.Add(outConnection.node as DialogueSummaryIDNode);
                            }
                        }

                    // Counts direct exit connections, so an If counts once: an exit wired to one
                    // If whose two branches are both used gives maxForks 1 but two OutNodes.
                    currentNode.maxForks = outputPort.GetConnections().Count;
                    currentNode.level = level;
                    _connectedNodes.Add(currentNode);
                    var exitPort = connection.node.GetOutputPort("exit");
                    if (exitPort.ConnectionCount > 0) MarchDialogueTree(exitPort, level + 1);
                }
                else
                {
                    var exitPort = connection.node.GetOutputPort("exit");
                    if (exitPort != null && exitPort.ConnectionCount > 0)
                    {
                        MarchDialogueTree(exitPort, level + 1);
                        // The error is logged only after the unexpected node's exit has been
                        // walked, and only when that exit has connections.
                        Debug.LogError("Wrong type of node connected");
                    }
                }
        }

        /// <summary>
        /// Each walk starts at startingNode and follows the first entry of each OutNodes list. At a
        /// leaf the path is stored, and the nearest fork back along it with more than one remaining
        /// out-node loses its first entry, so the next walk takes that fork's next branch; with no
        /// such fork, the method ends. Example: A with OutNodes [B, C], both leaves: A,B is stored
        /// and A drops B; A,C is stored and nothing forks, giving [A,B] and [A,C].
        /// </summary>
        public void ProducePaths(ConnectedNode startingNode)
        {
            _dialoguePaths = new List<DialoguePath>();
            var path = new DialoguePath();
            path.Nodes = new List<ConnectedNode>();
            var startingOutNodes = startingNode.OutNodes;
            var currentNode = startingNode;
            // Caps node visits across all paths at 1000; when it runs out, the path being built is
            // not stored. A walk that returns to an earlier node never reaches a leaf, so only
            // this cap ends it.
            var maxLimit = 1000;
            while (maxLimit > 0)
            {
                maxLimit--;
                path.Nodes.Add(currentNode);

                if (currentNode.OutNodes == null || currentNode.OutNodes.Count == 0)
                {
                    var returnBackToFork = false;
                    for (var i = path.Nodes.Count - 1; i >= 0; i--)
                        if (path.Nodes[i].OutNodes.Count > 1)
                        {
                            returnBackToFork = true;
                            path.Nodes[i].OutNodes.RemoveAt(0);
                            path.Nodes[i].OutNodes.TrimExcess();
                            currentNode = startingNode;
                            break;
                        }

                    _dialoguePaths.Add(path);
                    if (!returnBackToFork) break;

                    path = new DialoguePath();
                    path.Nodes = new List<ConnectedNode>();
                }
                else
                {
                    // Records are matched by node, so each node's single OutNodes list is shared
                    // by every path and its removals persist between walks.
                    currentNode = _connectedNodes.FirstOrDefault(p => p.Node.Equals(currentNode.OutNodes[0]));
                }
            }
        }

        /// <summary>
        /// Only refreshes _connectedNodes and _dialoguePaths; no solved data is built here.
        /// </summary>
        public void ProduceSolvedDialoguePathData()
        {
            GetAllDialoguePaths();
        }

        /// <summary>
        /// Converts every path twice: into _solvedData with repeats kept, and into
        /// _solvedDataDistinct, which is then cut to the first entry per signature using ordinal
        /// comparison, under which all separator entries, with their empty signatures, count as
        /// equal. LocalizationCore is looked up once and shared by every conversion.
        /// </summary>
        public void ConvertAllPathsToSolvedDialoguePath(List<DialoguePath> paths, int lang, bool cullAlreadyTranslated)
        {
            _solvedData = new List<SolvedDialoguePathData>();
            _solvedDataDistinct = new List<SolvedDialoguePathData>();
            _solvedDataDistinct.Clear();
            var lCore = FindObjectOfType<LocalizationCore>();
            foreach (var path in paths)
                _solvedData.AddRange(ConvertPathToSolvedData(path, lang, cullAlreadyTranslated, lCore));

            foreach (var path in paths)
                _solvedDataDistinct.AddRange(ConvertPathToSolvedData(path, lang, cullAlreadyTranslated, lCore));


            _solvedDataDistinct = _solvedDataDistinct
                .Distinct(new PredicateEqualityComparer<SolvedDialoguePathData>((x, y) =>
                    string.CompareOrdinal(x.signature, y.signature) == 0)).ToList();
        }

        /// <summary>
        /// Joins the name guidance for lang, "Dialogue context: " with the first PromptMetadata
        /// node's content, a blank line and one line per entry; the graph is expected to hold a
        /// PromptMetadata node.
        /// </summary>
        public string GiveMeAPromptForSolvedData(List<SolvedDialoguePathData> solvedData, int lang, string favor = "",
            bool ignoreMetadata = false)
        {
            var returnValue =
                AdditionalPromptExplainingHowToTranslateInterlocutorNamesForAGivenLanguage(lang);
            var context =
                GetNodeOfType<PromptMetadata>().content;

            returnValue = returnValue + "Dialogue context: " + context;
            returnValue = returnValue + "\n\n" + ProdoucePromptFromSolvedData(solvedData);
            return returnValue;
        }

        /// <summary>
        /// Empty when the language at this index does not use non-Latin interlocutor names or the
        /// graph is NonDialogueNoInterlocutors. Otherwise, for each InterlocutorData in
        /// DialogueCore's interlocutor graph, appends its name and the stored translation for that
        /// language, such as "Guard as X. ".
        /// </summary>
        public string AdditionalPromptExplainingHowToTranslateInterlocutorNamesForAGivenLanguage(int language)
        {
            var core = FindObjectOfType<DialogueCore>();
            if (core.GetLanguageList()[language].nonLatinInterlocutorNames == false ||
                graphType == GraphType.NonDialogueNoInterlocutors)
                return "";
            var IDs = core.interlocutorsGraph.GetAllNodesOfType<InterlocutorData>();
            var returnValue = "Please translate the dialogue characters names in this way: ";
            var idSystem = FindObjectOfType<DialogueIDsSystem>();
            foreach (var id in IDs)
            {
                var content = idSystem.GetContentByIdAndLanguage(id.GetID(), language);
                returnValue = returnValue + id.GetContent() + " as " + content + ". ";
            }

            return returnValue;
        }

        /// <summary>
        /// Entries whose content is null or under two characters, such as path separators, become a
        /// bare newline, leaving a blank line between paths. Others read "[signature] interlocutor
        /// [directions]: content", dropping the directions bracket when empty: signature S, speaker
        /// Guard, content Halt gives "[S] Guard: Halt".
        /// </summary>
        public string ProdoucePromptFromSolvedData(List<SolvedDialoguePathData> solvedData)
        {
            var returnString = "";
            foreach (var data in solvedData)
                if (data.content == null || data.content.Length < 2)
                    returnString = returnString + "\n";
                else
                    returnString = returnString + "[" + data.signature + "] " + data.interlocutor +
                                   (data.directions.Length > 0 ? " [" + data.directions + "]" : "")
                                   + ": " + data.content + "\n";
            return returnString;
        }

        /// <summary>
        /// Builds entries in path order, skipping Answer nodes and any node
        /// BigosGraphHelper.IsSameOrSubclass does not place under DialogueSummaryIDNode; the rest
        /// are read as MonoMessage. One separator entry is appended even when every node was
        /// skipped.
        /// </summary>
        public List<SolvedDialoguePathData> ConvertPathToSolvedData(DialoguePath path, int lang,
            bool cullAlreadyTranslated, LocalizationCore lCore, int extractDataNumber = 0)
        {
            var solvedDataList = new List<SolvedDialoguePathData>();
            var interlocutors = FindObjectOfType<DialogueCore>().interlocutorsGraph.GetAllNodesOfType<InterlocutorData>();
            var orderer = FindObjectOfType<DialogueIDsSystem>();
            foreach (var dialIdNode in path.Nodes)
                if (!(dialIdNode.Node is Answer) && BigosGraphHelper.IsSameOrSubclass((dialIdNode.Node).GetType(), typeof(DialogueSummaryIDNode)))
                {
                    // With culling on, a node is skipped when the language's translatedEntries
                    // already hold its id with translatedFrom ordinally equal to its current
                    // content, meaning the text is unchanged since that translation.
                    if (cullAlreadyTranslated)
                    {
                        var cachedEntry =
                            lCore.availableLanguages.availableLanguages[lang].dialogueBranch.translatedEntries
                                .FirstOrDefault(p => p.id == (dialIdNode.Node as MonoMessage).GetID());
                        if (cachedEntry != null)
                            if (string.CompareOrdinal(cachedEntry.translatedFrom,
                                (dialIdNode.Node as MonoMessage).GetContent()) == 0)
                                continue;
                    }

                    var solvedPath = new SolvedDialoguePathData();

                    solvedPath.content = (dialIdNode.Node as MonoMessage).GetContent();
                    solvedPath.directions = (dialIdNode.Node as MonoMessage).GetDirectionsMetadata();
                    solvedPath.signature = (dialIdNode.Node as MonoMessage).GetIDS();
                    // The speaker name comes from the InterlocutorData whose index equals the
                    // message's interlocutor value.
                    solvedPath.interlocutor = interlocutors.FirstOrDefault(p =>
                        p.index == (dialIdNode.Node as MonoMessage).interlocutor).interlocutor;
                    solvedDataList.Add(solvedPath);
                }

            // Keeps the constructor's empty strings, so the prompt renders it as a blank line.
            var newline = new SolvedDialoguePathData();
            newline.fluff = false;
            solvedDataList.Add(newline);
            return solvedDataList;
        }

        /// <summary>
        /// Only the first GlobalGatherer in node order decides, here and in IsAnswerGatherer and
        /// IsCustomGatherer.
        /// </summary>
        public bool IsACollectibleCardGatherer()
        {
            var gatherers = this.GetAllNodesOfType<GlobalGatherer>();
            if (gatherers != null && gatherers.Count > 0 && gatherers[0]._gatheringType == GlobalGatherer.GatheringType.cards)
            {
                return true;
            }

            return false;
        }

        public bool IsAnswerGatherer()
        {
            var gatherers = this.GetAllNodesOfType<GlobalGatherer>();
            if (gatherers != null && gatherers.Count > 0 && gatherers[0]._gatheringType ==
                GlobalGatherer.GatheringType.answers)
            {
                return true;
            }

            return false;
        }
        
                
        public bool IsCustomGatherer()
        {
            var gatherers = this.GetAllNodesOfType<GlobalGatherer>();
            if (gatherers != null && gatherers.Count > 0 && gatherers[0]._gatheringType ==
                GlobalGatherer.GatheringType.custom)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Concatenates the T nodes of each graph in the collector, in collector order; an empty
        /// list, not null, when none are found.
        /// </summary>
        public static List<T> GatherFromAllGraphs<T>(DialogueCore dialogueCore) where T : DialogueNode
        {
            List<T> returnList = new List<T>();
            foreach (var graph in dialogueCore._graphCollector.graphs)
            {
                var nodes = graph.GetAllNodesOfType<T>();
                if (nodes != null && nodes.Count > 0)
                {
                    returnList.AddRange(nodes);
                }
            }

            return returnList;
        }

        public enum GraphType
        {
            Dialogue,
            NonDialogueInterlocutors,
            NonDialogueNoInterlocutors
        }

        /// <summary>
        /// One prompt line. The constructor sets every string to empty, so prompt building can read
        /// directions.Length without null checks.
        /// </summary>
        [Serializable]
        public class SolvedDialoguePathData
        {
            public bool fluff;
            public string signature;
            public string content;
            public string directions;
            public string interlocutor;

            public SolvedDialoguePathData()
            {
                signature = "";
                content = "";
                directions = "";
                interlocutor = "";
            }

            public override string ToString()
            {
                return "[" + signature + "]" + interlocutor + ": " + "[" + directions + "]" + content;
            }
        }

        [Serializable]
        public class DialoguePath
        {
            public List<ConnectedNode> Nodes;
        }

        /// <summary>
        /// A recorded content node and the content nodes it leads to; ProducePaths removes OutNodes
        /// entries as it exhausts branches.
        /// </summary>
        [Serializable]
        public class ConnectedNode
        {
            public DialogueNode Node;
            public List<DialogueSummaryIDNode> OutNodes;
            public int maxForks;
            public int CoveredForks;
            public int level;
        }
    }
};
