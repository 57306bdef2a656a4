/*
 * Builds small node graphs, registers them with the dialogue core and checks the localization
 * tools on them: ids, the source lines, translation lookups, script lines, prompts, spell-check
 * passes and signature conversions. Meeting, Connect, LoadCores, cores, languages, characters and
 * logs are inherited from SceneTest; the helpers Cards and Fork below build the other graphs. Most
 * tests call LoadCores, add their graphs to Dialogue.dtsGraphs and only then call
 * cores.SetActive(true), so the graphs are registered before the cores start. Results are checked
 * through return values and through the messages gathered in logs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BigOS.Localization;
using BigOS.Localization.DialogueSystem;
using UnityEngine;
using Xunit;

public class DialogueToolsTests : SceneTest
{
    /// <summary>
    /// Filled by Meeting's out parameters in the tests that build that graph; xUnit makes a new
    /// instance for each test, so these values never carry from one test to the next.
    /// </summary>
    MonoMessage hello;
    MonoMessage answer;

    DialogueCore Dialogue => Core<DialogueCore>();
    DialogueIDsSystem Ids => Core<DialogueIDsSystem>();
    /// <summary>
    /// The dialogue branch of language index 1; tests add Polish translated entries here and read
    /// them back with language index 1.
    /// </summary>
    DialogueLanguageData Polish => languages.availableLanguages[1].dialogueBranch;

    /// <summary>
    /// A graph named Cards of type NonDialogueNoInterlocutors holding one card, which carries three
    /// ids; the tests expect its content Wins under the second id and the speaker Summary, and the
    /// partial name Car to find this graph.
    /// </summary>
    static DTSGraph Cards(out CollectibleCardDefinition card)
    {
        var cards = ScriptableObject.CreateInstance<DTSGraph>();
        cards.name = "Cards";
        cards.graphType = DTSGraph.GraphType.NonDialogueNoInterlocutors;
        card = cards.AddNode<CollectibleCardDefinition>();
        card.cardName = "Ace";
        card.content = "Wins";
        card.flavorText = "Shiny";
        return cards;
    }

    [Fact]
    public void J12_NewNodesGetIdsAndDuplicatesGetNewOnes()
    {
        // Nodes made through AddNode must already have nonzero, distinct, registered ids: one for
        // the message, two for the skill and three for the card, six in all.
        var graph = ScriptableObject.CreateInstance<DTSGraph>();
        var message = graph.AddNode<MonoMessage>();
        var skill = graph.AddNode<SkillDefinition>();
        var card = graph.AddNode<CollectibleCardDefinition>();
        var ids = new[] { message.id, skill.id, skill.secondId, card.id, card.secondID, card.thirdID };
        Assert.DoesNotContain(0u, ids);
        Assert.Equal(6, ids.Distinct().Count());
        Assert.All(ids, id => Assert.True(DialogueIDsSystem.IDsDictionary.ContainsKey(id)));
        Assert.Same(card, graph.GetNodeWithID(card.thirdID));

        // The editor's copy of a node: the same fields, then JustMadeADuplicate.
        var messageCopy = graph.AddNode<MonoMessage>();
        // Copying the original ids before JustMadeADuplicate means the copy only passes if every
        // id is replaced, not just zeros filled.
        messageCopy.id = message.id;
        messageCopy.JustMadeADuplicate();
        var skillCopy = graph.AddNode<SkillDefinition>();
        (skillCopy.id, skillCopy.secondId) = (skill.id, skill.secondId);
        skillCopy.JustMadeADuplicate();
        var cardCopy = graph.AddNode<CollectibleCardDefinition>();
        (cardCopy.id, cardCopy.secondID, cardCopy.thirdID) = (card.id, card.secondID, card.thirdID);
        cardCopy.JustMadeADuplicate();

        // The copies must share no id with the originals and none among themselves.
        var copies = new[] { messageCopy.id, skillCopy.id, skillCopy.secondId, cardCopy.id, cardCopy.secondID, cardCopy.thirdID };
        Assert.Empty(copies.Intersect(ids));
        Assert.Equal(6, copies.Distinct().Count());
    }

    [Fact]
    public void J13_RegistryFillsReservedIdsAndFlagsRepeatedContentOnLoad()
    {
        LoadCores();
        var graph = Meeting(out hello, out answer);
        Dialogue.dtsGraphs.Add(graph);
        cores.SetActive(true);

        // hello is already in the registry from AddNode, so this is a second add of its key, while
        // stray's key is removed first so its add finds the key free; the key-error log checked
        // below is expected from these calls.
        Ids.AddToIDsDictionary(hello);
        var copy = graph.AddNode<MonoMessage>();
        copy.content = "Hello, Bob.";
        // OnAfterDeserialize is where repeated content is expected to be flagged: copy reuses
        // hello's text and is flagged, reply's new text is not.
        copy.OnAfterDeserialize();
        var reply = graph.AddNode<Answer>();
        reply.content = "Hi, Ada.";
        reply.OnAfterDeserialize();
        var stray = graph.AddNode<MonoMessage>();
        DialogueIDsSystem.IDsDictionary.Remove(stray.id);
        Ids.AddToIDsDictionary(stray);

        Assert.True(DialogueIDsSystem.IsContentRepeated("Hello, Bob."));
        Assert.True(copy.contentRepeated);
        Assert.False(reply.contentRepeated);
        Assert.Contains("IDsDictionary key error", logs);

        // Rebuilt from the graphs, the registry holds every node's id; a repeated id is logged once.
        graph.AddNode<MonoMessage>().id = hello.id;
        Dialogue.DebugIDsDictionary();
        Assert.Equal(new[] { hello.id, answer.id, copy.id, reply.id, stray.id }, DialogueIDsSystem.IDsDictionary.Keys);
        Assert.Contains("This is a repeat: graph Meeting node: " + hello.GetIDS(), logs);
        Ids.ClearIDsDictionary();
        Assert.Empty(DialogueIDsSystem.IDsDictionary);
    }

    [Fact]
    public void J14_GenerateStructureBuildsTheSourceLinesWithTheirMetadata()
    {
        LoadCores();
        var graph = Meeting(out hello, out answer);
        // A message without content still yields a source entry, and DebugEmptyEntreis counts it
        // as the one empty entry.
        var empty = graph.AddNode<MonoMessage>();
        // The link from answer back to hello makes a loop; hello and answer must still appear once
        // each in the source.
        Connect(answer, hello);
        Dialogue.dtsGraphs.Add(graph);
        Dialogue.dtsGraphs.Add(Cards(out var card));
        cores.SetActive(true);

        ((Start)graph.GetStart()).GenerateStructure();

        // Starting from the Meeting graph's Start, GenerateStructure fills the source for both
        // registered graphs: Meeting's three messages in order, then the card's three ids.
        var source = Ids.source.sourceEntries;
        Assert.Equal(new[] { hello.id, answer.id, empty.id, card.id, card.secondID, card.thirdID }, source.Select(p => p.id));
        // Entry 0 carries hello's text, graph name, speaker, emote and empty directions; entry 4
        // is the card's second id, with its content, no dialogue name and the speaker Summary.
        Assert.Equal(new[] { "Hello, Bob.", "Meeting", "Ada", "Happy", "" }, new[] { source[0].content, source[0].dialogue, source[0].interlocutor, source[0].emote, source[0].directions });
        Assert.Equal(new[] { "Bob", "Neutral", "whispering" }, new[] { source[1].interlocutor, source[1].emote, source[1].directions });
        Assert.Equal(new[] { "Wins", "", "Summary" }, new[] { source[4].content, source[4].dialogue, source[4].interlocutor });
        Ids.source.DebugEmptyEntreis();
        Assert.Contains("EmptyEntreis = 1", logs);
        Ids.ClearDialogueSource();
        Assert.Empty(Ids.source.sourceEntries);
    }

    [Fact]
    public void J15_TranslationLookupFallsBackFromFixedDownToTheErrorMarker()
    {
        LoadCores();
        Dialogue.dtsGraphs.Add(Meeting(out hello, out answer));
        cores.SetActive(true);
        // The source lines must exist before the lookups, because the last fallback returns
        // hello's source text.
        Dialogue.GenerateDialoguesFromGraph();
        var entry = new DialogueEntry { id = hello.id, fixedTranslation = "F", humanTranslation = "H", autoTranslation = "A", directions = "cicho" };
        Polish.translatedEntries.Add(entry);

        // The lookup falls back as each field is emptied: fixed F, then human H, then automatic A,
        // then the source text Hello, Bob.
        Assert.Equal("F", Ids.GetContentByIdAndLanguage(hello.id, 1));
        entry.fixedTranslation = "";
        Assert.Equal("H", Ids.GetContentByIdAndLanguage(hello.id, 1));
        entry.humanTranslation = "";
        Assert.Equal("A", Ids.GetContentByIdAndLanguage(hello.id, 1));
        entry.autoTranslation = "";
        Assert.Equal("Hello, Bob.", Ids.GetContentByIdAndLanguage(hello.id, 1));
        // An id with no node gives the error marker rather than null.
        Assert.Equal("---ERROR---", Ids.GetContentByIdAndLanguage(12345, 1));
        // Directions come from the Polish entry when it has them; answer has no Polish entry, so
        // its source directions are returned.
        Assert.Equal("cicho", Ids.GetTranslatedDirectionsByIdAndLanguage(hello.id, 1));
        Assert.Equal("whispering", Ids.GetTranslatedDirectionsByIdAndLanguage(answer.id, 1));
        Assert.Same(entry, Ids.GetEntireDialogueEntry(hello.id, 1));
        // answer has no Polish entry, so the entry lookup gives null while its source entry still
        // holds the text.
        Assert.Null(Ids.GetEntireDialogueEntry(answer.id, 1));
        Assert.Equal("Hi, Ada.", Ids.GetEntireSourceDialogueEntry(answer.id).content);
        Assert.Equal(1, Ids.GetLangIndex(languages.availableLanguages[1]));
    }

    [Fact]
    public void J18_ScriptLinesFollowTheFalseBranchInTheChosenLanguage()
    {
        LoadCores();
        var graph = Meeting(out hello, out answer);
        var fork = graph.AddNode<If>();
        var never = graph.AddNode<MonoMessage>();
        never.content = "Never.";
        var bye = graph.AddNode<MonoMessage>();
        bye.content = "Bye.";
        // answer leads into an If whose true exit goes to never and false exit to bye; the
        // expected lines below show the walk taking the false exit, so Never. is skipped.
        Connect(answer, fork);
        Connect(fork, never, "exitTrue");
        Connect(fork, bye, "exitFalse");
        Dialogue.dtsGraphs.Add(graph);
        cores.SetActive(true);
        Dialogue.GenerateDialoguesFromGraph();
        Polish.translatedEntries.Add(new DialogueEntry { id = hello.id, humanTranslation = "Cześć, Bob." });
        var speakers = Dialogue.GetInterlocutorList();

        // Each line is speaker, colon, the directions in brackets when the node has them, then the
        // text; language 1 swaps in hello's human translation and keeps the source text where no
        // Polish entry exists.
        Assert.Equal(new[] { "Ada: Hello, Bob.", "Bob: (whispering) Hi, Ada.", "Ada: Bye." }, Dialogue.GetDialogueLines(graph, speakers, languages.availableLanguages[0]));
        Assert.Equal(new[] { "Ada: Cześć, Bob.", "Bob: (whispering) Hi, Ada.", "Ada: Bye." }, Dialogue.GetDialogueLines(graph, speakers, languages.availableLanguages[1]));
        Assert.Equal(new[] { hello.id, answer.id, bye.id }, Dialogue.GetDialogueIDs(graph));
    }

    [Fact]
    public void J19_GraphQueriesFindDialoguesNodesAndSpeakers()
    {
        LoadCores();
        var meeting = Meeting(out hello, out answer);
        var second = meeting.AddNode<DialogueLabel>();
        second.index = 2;
        var first = meeting.AddNode<DialogueLabel>();
        first.index = 1;
        var cards = Cards(out var card);
        cards.AddNode<GlobalGatherer>()._gatheringType = GlobalGatherer.GatheringType.cards;
        var pointer = meeting.AddNode<MonoMessagePointer>();
        pointer.signature = answer.GetIDS();
        Dialogue.dtsGraphs.Add(meeting);
        Dialogue.dtsGraphs.Add(cards);
        // Before the cores are active the pointer cannot resolve its signature and gives null; the
        // same call after activation finds answer.
        Assert.Null(pointer.GetMonoMessage());
        cores.SetActive(true);

        // Speaker index 1, Bob, speaks only in Meeting, and GetJustDialogues leaves out the Cards
        // graph of type NonDialogueNoInterlocutors.
        Assert.Equal(new[] { meeting }, Dialogue.GetDialoguesWithSpecificInterlocutor(1));
        Assert.Equal(new[] { meeting }, Dialogue.GetJustDialogues());
        Assert.Same(answer, Dialogue.GetMonoMessage(answer.GetIDS()));
        Assert.Same(answer, pointer.GetMonoMessage());
        Assert.Same(cards, Dialogue.GetGraphOfThisID(IDHelper.ToSignature(card.thirdID)));
        Assert.Same(cards, Dialogue.GetGraphWithThisName("Car"));
        Assert.Same(card, Dialogue.GetDialogueIDNode(card.secondID));
        Assert.Equal(new[] { "Ada", "Bob" }, Dialogue.GetInterlocutorList());
        Assert.Equal(new[] { "Ada", "Bob" }, characters.GetInterlocutorNamesList());
        Assert.Same(languages.availableLanguages, Dialogue.GetLanguageList());
        // Labels come back sorted by index, although second was added first.
        Assert.Equal(new[] { first, second }, meeting.GetLabels());
        Assert.Same(second, meeting.GetLabel(2));
        Assert.Same(hello, meeting.GetNodeOfType<MonoMessage>());
        Assert.Equal(new[] { hello, answer }, DTSGraph.GatherFromAllGraphs<MonoMessage>(Dialogue));
        Assert.True(cards.IsACollectibleCardGatherer());
        Assert.False(cards.IsAnswerGatherer());
        // With no Answer nodes this lookup gives null rather than an empty list.
        Assert.Null(meeting.GetAllNodesOfType<Answer>());
    }

    [Fact]
    public void J19_CustomGathererAnswersHashAndMetadata()
    {
        LoadCores();
        var meeting = Meeting(out hello, out answer);
        var reply = meeting.AddNode<Answer>();
        reply.content = "Yes";
        var gatherer = meeting.AddNode<GlobalGatherer>();
        gatherer._gatheringType = GlobalGatherer.GatheringType.custom;
        // One signature per line: the text after hello's signature and the blank line are expected
        // to be passed over, leaving hello then answer.
        gatherer.signatures = hello.GetIDS() + " greeting\n\n" + answer.GetIDS() + "\n";
        var entry = new DialogueEntry { id = hello.id, humanTranslation = "Cześć" };
        Polish.translatedEntries.Add(entry);
        Dialogue.dtsGraphs.Add(meeting);
        cores.SetActive(true);

        Assert.True(meeting.IsCustomGatherer());
        Assert.Equal(new DialogueSummaryIDNode[] { hello, answer }, gatherer.GatherCustomNodes(Dialogue));
        // Entries follow the signature order: hello's Polish entry, then null for answer, which
        // has none.
        Assert.Equal(new[] { entry, null }, gatherer.GetCustomDialogueEntries(Dialogue, 1));
        Assert.Equal(new[] { (reply.GetIDS(), "Yes") }, meeting.GeturnAllAnswers().Select(p => (p.signature, p.content)));
        // The expected hash is the sum of the three texts' string hashes, computed in the same
        // process because string hashes in .NET Core differ between runs; the int sum wraps on
        // overflow.
        Assert.Equal("Hello, Bob.".GetHashCode() + "Hi, Ada.".GetHashCode() + "Yes".GetHashCode(), meeting.GetCurrentNodeIdHash());
        Assert.Equal("", meeting.GetMetadataIfExists());
        meeting.AddNode<PromptMetadata>().content = "A quiet meeting";
        Assert.Equal("A quiet meeting", meeting.GetMetadataIfExists());
        // An interlocutors graph with no nodes makes the speaker list null.
        Dialogue.interlocutorsGraph = ScriptableObject.CreateInstance<DTSGraph>();
        Assert.Null(Dialogue.GetInterlocutorList());
    }

    DTSGraph Fork(out MonoMessage where, out MonoMessage left, out MonoMessage right)
    {
        // Start leads to where and then an If, with left on the true exit and right on the false
        // exit, both spoken by interlocutor 1; the PromptMetadata node gives the dialogue context.
        var graph = ScriptableObject.CreateInstance<DTSGraph>();
        graph.name = "Fork";
        var start = graph.AddNode<Start>();
        where = graph.AddNode<MonoMessage>();
        where.content = "Where to?";
        var fork = graph.AddNode<If>();
        left = graph.AddNode<MonoMessage>();
        left.content = "Left.";
        left.interlocutor = 1;
        right = graph.AddNode<MonoMessage>();
        right.content = "Right.";
        right.interlocutor = 1;
        Connect(start, where);
        Connect(where, fork);
        Connect(fork, left, "exitTrue");
        Connect(fork, right, "exitFalse");
        graph.AddNode<PromptMetadata>().content = "Two roads";
        return graph;
    }

    [Fact]
    public void J20_PromptWalksEveryPathOfABranchingDialogue()
    {
        LoadCores();
        var graph = Fork(out var where, out var left, out var right);
        Dialogue.dtsGraphs.Add(graph);
        cores.SetActive(true);
        // With nonLatinInterlocutorNames on for language 1 and a translated name for each speaker,
        // the prompt for language 1 gains the name instruction; language 0 has none.
        languages.availableLanguages[1].nonLatinInterlocutorNames = true;
        foreach (var speaker in characters.GetAllNodesOfType<InterlocutorData>())
        {
            Polish.translatedEntries.Add(new DialogueEntry { id = speaker.id, humanTranslation = speaker.interlocutor + "ek" });
        }
        // Each path lists its lines as [signature] speaker: text; the two paths are separated by a
        // blank line, the first ending at left.
        var lines = $"[{where.GetIDS()}] Ada: Where to?\n[{left.GetIDS()}] Bob: Left.\n\n[{right.GetIDS()}] Bob: Right.\n";

        Assert.Equal("Dialogue context: Two roads\n\n" + lines, graph.GetSolvedPromptOfJustTheDialogue(0));
        Assert.Equal("Please translate the dialogue characters names in this way: Ada as Adaek. Bob as Bobek. Dialogue context: Two roads\n\n" + lines, graph.GetSolvedPromptOfJustTheDialogue(1));
        Assert.Equal(2, graph.GetAllDialoguePaths().Count);
        // The same two paths feed the PDF data and the diagnostics list, with an empty signature
        // or a null standing between them.
        Assert.Equal(new[] { where.GetIDS(), left.GetIDS(), "", right.GetIDS() }, graph.GetSolvedDialogueDataForPDF(0).Select(p => p.signature));
        Assert.Equal(new[] { where, left, null, right }, graph.GatherMonoMessagesForDiagnostics());
        graph.ReturnAllPossibleDialoguePathsDebug();
        Assert.Contains("Please translate the dialogue characters names in this way: Ada as Adaek. Bob as Bobek. Dialogue context: Two roads\n\n" + lines, logs);

        // An If with its true branch unlinked, and an answer that leads back to the first line.
        var loop = Meeting(out var greeting, out var reply);
        var ending = loop.AddNode<If>();
        var bye = loop.AddNode<MonoMessage>();
        var back = loop.AddNode<Answer>();
        Connect(reply, ending);
        Connect(ending, bye, "exitFalse");
        Connect(greeting, back);
        Connect(back, greeting);
        // The loop graph yields a single path, greeting, reply, bye: the unlinked true exit adds
        // nothing and the answer back to greeting does not repeat it.
        Assert.Equal(new DialogueNode[] { greeting, reply, bye }, loop.GetAllDialoguePaths().Single().Nodes.Select(p => p.Node));
    }

    [Fact]
    public void J20_AGraphWithoutAStartIsReadNodeByNode()
    {
        LoadCores();
        var cards = Cards(out var card);
        cards.AddNode<PromptMetadata>().content = "Cards";
        cores.SetActive(true);

        // Cards has no Start, so the debug output lists each id node on its own; the card has no
        // speaker, hence nothing before the colon.
        cards.ReturnAllPossibleDialoguePathsDebug();

        Assert.Contains($"Dialogue context: Cards\n\n[{card.GetIDS()}] : Ace\n", logs);
        // Reading all id nodes for language 1 gives only the card's second id, holding its content
        // Wins.
        Assert.Equal(new[] { (IDHelper.ToSignature(card.secondID), "Wins") }, BigosGraphHelper.ProduceDataFromAllIDNodes(cards.nodes, 1).Select(p => (p.signature, p.content)));
        Assert.Equal(new[] { "Ace" }, cards.GetSolvedDialogueDataForPDF(0).Select(p => p.content));
    }

    [Fact]
    public void J21_MessageMetadataComesFromSpeakersEmotesAndDirections()
    {
        LoadCores();
        Meeting(out hello, out answer);
        cores.SetActive(true);
        var speakers = characters.GetAllNodesOfType<InterlocutorData>();
        // Metadata is read from the characters graph: the speaker's colour, gender and prompt, and
        // emote index 2, which names Sad.
        speakers[0].color = new Color(1, 0, 0);
        speakers[1].gender = InterlocutorData.GenderEnum.Female;
        speakers[1].prompt = "calm pilot";
        answer.emote = 2;

        Assert.Equal("Bob", answer.GetInterlocutorMetadata());
        Assert.Equal("Sad", answer.GetEmoteMetadata());
        Assert.Equal("whispering", answer.GetDirectionsMetadata());
        // The QA hash is expected as a multiple of the text's string hash: six times for answer,
        // twice for hello.
        Assert.Equal(6 * "Hi, Ada.".GetHashCode(), answer.GetQAHash());
        Assert.Equal(2 * "Hello, Bob.".GetHashCode(), hello.GetQAHash());
        // One colour per speaker in speaker order; only Ada's was set to red.
        Assert.Equal(new[] { 1f, 0f }, answer.GetColorList().Select(p => p.r));
        // Directions index 0 is expected to name quietly, even though the direction list loaded
        // below starts with NONE.
        answer.directions = 0;
        Assert.Equal("quietly", answer.GetDirectionsMetadata());
        Assert.Equal("Dialogue: Meeting Interlocutor: Bob Emote: Sad Stage Directions: quietly", answer.GenerateMetadata());
        // LoadInterlocutors fills the static name and direction lists checked next.
        answer.LoadInterlocutors();
        Assert.Equal(new[] { "Ada", "Bob" }, MonoMessage.TMPList);
        Assert.Equal(new[] { "NONE", "whispering" }, MonoMessage.directionList);
        // With an empty directions graph, a new Meeting's answer still reports quietly and the
        // direction list holds only NONE.
        Dialogue.directionsGraph = ScriptableObject.CreateInstance<DTSGraph>();
        Meeting(out _, out var unlabelled);
        Assert.Equal("quietly", unlabelled.GetDirectionsMetadata());
        Assert.Equal(new[] { "NONE" }, MonoMessage.directionList);
        Assert.Equal("Female, calm pilot", speakers[1].GetEmoteMetadata());
        Assert.Equal("Dialogue: Characters. Summary", speakers[1].GenerateMetadata());
        Cards(out var card);
        // A card counts as feature complete only once both images are set.
        Assert.False(card.IsFeatureComplete());
        card.primaryImage = new Sprite();
        card.secondaryImage = new Sprite();
        Assert.True(card.IsFeatureComplete());
    }

    [Fact]
    public void J22_SpellCheckPassExportsComparesAndSetsASlice()
    {
        var data = ScriptableObject.CreateInstance<DialogueLanguageData>();
        foreach (var text in new[] { "keep", "Helo world", "Good", "Bye" })
        {
            data.translatedEntries.Add(new DialogueEntry { autoTranslation = text });
        }
        // startParse 1 and parseLenght 4 over four entries select entries 1 to 3: the slice stops
        // at the end of the list, and entry 0 stays outside it.
        data.startParse = 1;
        data.parseLenght = 4;

        data.GetData();
        // GetData writes the prompt, a blank line, one line per entry in the slice and a dashed
        // closing line.
        Assert.Equal(data.prompt + "\n\nHelo world\nGood\nBye\n---------------------\n", data.recoveredLines);
        data.fixedLines = "Hello world\nGood\nBie\nextra";
        // DryRun compares the three slice lines with the first three pasted ones: Hello world and
        // Bie each differ by one letter and Good is identical, giving Fixed = 2, Identical = 1,
        // Different by 1 = 2; the fourth pasted line has no entry and is logged as out of bounds,
        // and no entry is changed.
        data.DryRun();
        Assert.Contains("Fixed = 2. Identical = 1\n Different by 1 = 2. Different by 2 = 0. Different by 3 = 0", logs);
        Assert.Contains("out of bounds", logs);
        Assert.Equal("Bye", data.translatedEntries[3].autoTranslation);
        // With quotation marks on, each exported line is wrapped in double quotes; PasteData
        // strips them and the carriage return, writes only into the slice and leaves keep as it
        // was.
        data.quotationMarksExport = true;
        data.GetData();
        Assert.StartsWith(data.prompt + "\n\n\"Helo world\"\n", data.recoveredLines);
        data.fixedLines = "\"Hello world\"\r\nGood\nBie\n";
        data.PasteData();
        Assert.Equal(new[] { "keep", "Hello world", "Good", "Bie" }, data.translatedEntries.Select(p => p.autoTranslation));
    }

    [Fact]
    public void J22_DeleteEmptyAndCompareWithSource()
    {
        LoadCores();
        Dialogue.dtsGraphs.Add(Cards(out var card));
        cores.SetActive(true);
        Ids.source.sourceEntries.Add(new DialLocEntry { id = card.id, content = "Ace" });
        // An entry with the default id counts as empty; DeleteEmpty removes only that one and logs
        // Deleted 1.
        Polish.translatedEntries.Add(new DialogueEntry());
        Polish.translatedEntries.Add(new DialogueEntry { id = card.id, autoTranslation = "As" });
        Polish.translatedEntries.Add(new DialogueEntry { id = card.secondID, autoTranslation = "Wygrywa" });

        Polish.DeleteEmpty();
        // The comparison log names the language, the graph, the node type and the card's
        // signature, with its second id as the missing second entry.
        Polish.CompareWithSourceAndLog();

        Assert.Equal(new[] { card.id, card.secondID }, Polish.translatedEntries.Select(p => p.id));
        Assert.Contains("Deleted 1", logs);
        Assert.Contains(logs, p => p.StartsWith("Comparing with source log = Polish\nCards BigOS.Localization.DialogueSystem.CollectibleCardDefinition "
            + card.GetIDS() + " second entry missing = " + IDHelper.ToSignature(card.secondID)));
    }

    [Fact]
    public void J23_SignaturesGoBothWaysAndJsonCarriesThem()
    {
        var id = DialogueIDsSystem.GenerateID();

        // The test pins 53 to qqqqww and checks that a generated id survives the round trip.
        Assert.Equal("qqqqww", IDHelper.ToSignature(53u));
        Assert.Equal(53u, IDHelper.ToUint("qqqqww"));
        Assert.Equal(id, IDHelper.ToUint(IDHelper.ToSignature(id)));
        // A negative int gives a seven-character signature, one more than a uint's six.
        Assert.Equal(7, IDHelper.ToSignature(-5).Length);
        // IntToUInt maps 1 to 2147483648, and the round trip over zero, one, minus one and both
        // int extremes must give each value back.
        Assert.Equal(2147483648u, IDHelper.IntToUInt(1));
        Assert.Equal(new[] { int.MinValue, -1, 0, 1, int.MaxValue }, new[] { int.MinValue, -1, 0, 1, int.MaxValue }.Select(p => IDHelper.UIntToInt(IDHelper.IntToUInt(p))));
        // ToJson wraps the list in an object under array, writes each id as its signature under
        // ID, turns double quotes in the text into asterisks and escapes backslash, newline and
        // tab.
        var json = BraveNewJson.ToJson(new List<DialLocEntry> { new DialLocEntry { id = 53, content = "Say \"hi\"" }, new DialLocEntry { id = 54, content = "Bye\\\n\tnow" } });
        Assert.Equal("{\"array\":[{\"ID\":\"qqqqww\",\"content\":\"Say *hi*\"},{\"ID\":\"qqqqwe\",\"content\":\"Bye\\\\\\n\\tnow\"}]}", json);
        var cloud = "[1]";
        // FormatForCloud wraps a bare array in the same array object, changing the string in
        // place.
        BraveNewJson.FormatForCloud(ref cloud);
        Assert.Equal("{\"array\":[1]}", cloud);
    }

    [Fact]
    public void J23_AWrongSignatureLengthIsReported()
    {
        // An eight-character signature still decodes to 53, so the extra characters are passed
        // over after a length warning; a four-character one logs the same warning and then throws
        // IndexOutOfRangeException.
        Assert.Equal(53u, IDHelper.ToUint("qqqqwwxx"));
        Assert.Throws<IndexOutOfRangeException>(() => IDHelper.ToUint("qqqw"));
        Assert.Contains("wrong signature length, should be 6 and is: 8", logs);
        Assert.Contains("wrong signature length, should be 6 and is: 4", logs);
    }
}
