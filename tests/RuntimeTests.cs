/*
 * Drives the localization runtime through scene-level checks: the saved language choice at
 * startup, vocabulary lookup, text labels, toggles, sliders, per-language images, and walks
 * through dialogue and skill graphs. Each test calls LoadCores, wires components onto inactive
 * objects, and then activates the cores and those objects, so the components see the cores when
 * they first run. Refreshes that are driven by frames are checked by playing a counted number of
 * frames and comparing the state before and after. The Label and Toggle helpers return their
 * components still inactive, which leaves the activation order to each test.
 */
using System.Collections.Generic;
using System.Linq;
using BigOS.Localization;
using BigOS.Localization.DialogueSystem;
using BigOS.SaveSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuntimeTests : SceneTest
{
    /// <summary>
    /// Builds an inactive Text label whose reporter is set to the given category and entry;
    /// formatting is switched on only when at least one formatting argument is passed, so Label(0,
    /// 0) shows the entry as it is stored.
    /// </summary>
    LocalizationReporter Label(int category, int entry, params string[] formattingData)
    {
        var label = Inactive("Label");
        label.AddComponent<Text>();
        var reporter = label.AddComponent<LocalizationReporter>();
        reporter.SetCategoryEntry(category, entry);
        reporter.formatActive = formattingData.Length > 0;
        reporter.formattingData = formattingData;
        return reporter;
    }

    /// <summary>
    /// Builds an inactive toggle whose persistence link writes its label into a Text on the same
    /// object and keeps its state under the given key.
    /// </summary>
    BoolPersistenceLink Toggle(string key)
    {
        var toggle = Inactive("Toggle");
        var link = toggle.AddComponent<BoolPersistenceLink>();
        StandIn.SetField(link, "enableDisableText", toggle.AddComponent<Text>());
        StandIn.SetField(link, "boolLinkString", key);
        return link;
    }

    [Fact]
    public void J1_StartupTakesTheSavedLanguageAndAnswersLanguageLookups()
    {
        // Index 1 is Polish in the shipped language list, as the later assertions confirm.
        PlayerPrefs.SetInt("Language", 1);
        LoadCores();
        // The manager is added before activation so that its language queries can be compared with
        // the core's on the same object.
        var manager = cores.AddComponent<AutoTranslationManager>();
        cores.SetActive(true);
        var core = Core<LocalizationCore>();

        Assert.Equal(1, core.SelectedLanguage);
        Assert.Contains("Loaded Language from PlayerPrefs= Polish", logs);
        Assert.Equal(new[] { "English", "Polish" }, core.GetListOfLanguages());
        Assert.Equal(2, core.AmountOfLanguages());
        Assert.Equal(1, core.WhatIsTheIndexOfLanguage("Polish"));
        Assert.Equal("pl", core.GetLanguage("Polish").googleCode);
        Assert.Equal(1, core.GetIndexOfLanguage(core.GetAllLanguages()[1]));
        Assert.Equal("Polski", core.GiveMeLanguageNameInTheNameOfTheLanguage(1));
        Assert.Equal(core.GetListOfLanguages(), manager.GetListOfLanguages());
        Assert.Equal(2, manager.AmountOfLanguages());
        Assert.Equal(1, manager.WhatIsTheIndexOfLanguage("Polish"));
        Assert.Same(core.GetLanguage("English"), manager.GetLanguage("English"));
        Assert.Equal(0, manager.GetIndexOfLanguage(manager.GetAllLanguages()[0]));
    }

    [Fact]
    public void J1_AnIndexPastTheListFallsBackToTheFirstLanguage()
    {
        // Only two languages exist, so index 5 is out of range; the test expects selection 0 and a
        // log line that names English.
        PlayerPrefs.SetInt("Language", 5);
        LoadCores();
        cores.SetActive(true);

        Assert.Equal(0, Core<LocalizationCore>().SelectedLanguage);
        Assert.Contains("Loaded Language from PlayerPrefs= English", logs);
    }

    [Fact]
    public void J2_VocabularyLookupPrefersTheHumanTranslation()
    {
        LoadCores();
        cores.SetActive(true);
        var vocabulary = Core<VocabularyCore>();

        // GetEntry reads from the selected language, so changing SelectedLanguage alone moves the
        // result from the English to the Polish text.
        Assert.Equal("Play", vocabulary.GetEntry(0, 0));
        Core<LocalizationCore>().SelectedLanguage = 1;
        Assert.Equal("Graj", vocabulary.GetEntry(0, 0));
        // A human translation on the selected branch wins over its automatic one, while the
        // English branch, read through GetGlobalEntry with index 0, keeps its own text.
        vocabulary.GetLanguageBranch().categories[0].currentEntries[0].humanTranslation = "Zagraj";
        Assert.Equal("Zagraj", vocabulary.GetGlobalEntry(1, 0, 0));
        Assert.Equal("Play", vocabulary.GetGlobalEntry(0, 0, 0));
        Assert.Equal(new[] { "Menu", "Messages" }, vocabulary.GetListOfGlobalCategories());
        Assert.Equal(new[] { "Welcome", "Saved" }, vocabulary.GetListOfGlobalEntries(1));
        Assert.Same(languages.availableLanguages[0].localizationBranch, vocabulary.GetSourceBranch());
        Assert.Equal("Polish", vocabulary.GetLanguageBranch(1).name);
    }

    [Fact]
    public void J3_ReporterFillsItsTextAndTheHolderRefreshesAfterATenthOfASecond()
    {
        LoadCores();
        // Category 1, entry 0 holds the format string "Welcome, {0}!"; the reporter keeps that
        // unformatted text in currentTextStash and shows it with "Ada" substituted.
        var reporter = Label(1, 0, "Ada");
        var resizer = reporter.gameObject.AddComponent<ResizeUIElementToPreferredTextSize>();
        resizer.text = reporter.GetComponent<Text>();
        resizer.element = reporter.gameObject.AddComponent<RectTransform>();
        reporter.resizer = resizer;
        cores.SetActive(true);
        reporter.gameObject.SetActive(true);
        var text = reporter.GetComponent<Text>();

        Assert.Equal("Welcome, Ada!", text.text);
        Assert.Equal("Welcome, {0}!", reporter.currentTextStash);
        // The expected width is 13 * 14 * 0.5 = 91, which the element reaches only if the resizer
        // ran on the filled text.
        Assert.Equal(13 * 14 * 0.5f, resizer.element.sizeDelta.x);
        var negative = Label(0, 0);
        // With the category forced to -1 after setup, the test still expects the text "Play".
        negative.category = -1;
        negative.gameObject.SetActive(true);
        Assert.Equal("Play", negative.GetComponent<Text>().text);

        // Editing the source entry does not change the label at once; the refreshed text only
        // shows up somewhere between three and eight frames later.
        tree.sourceBranch.categories[1].currentEntries[0].humanTranslation = "Hi, {0}.";
        PlayFrames(3);
        Assert.Equal("Welcome, Ada!", text.text);
        PlayFrames(5);
        Assert.Equal("Hi, Ada.", text.text);
    }

    [Fact]
    public void J3_HolderDropsAMissingItemAtTheFrontOfEachList()
    {
        LoadCores();
        var holder = Core<LocalizationReporterHolder>();
        // A null is placed at the front of each holder list before activation; registering a live
        // component is expected to remove it, so that only that component is left.
        holder.reporters.Add(null);
        holder.boolPersistenceLinks.Add(null);
        holder.imagesBasedOnCurrentLanguage = new List<ImageBasedOnCurrentLanguage> { null };
        cores.SetActive(true);
        var reporter = Label(0, 0);
        var toggle = Toggle("Sound");
        var image = Inactive("Image");
        image.AddComponent<Image>();
        var imageBased = image.AddComponent<ImageBasedOnCurrentLanguage>();
        reporter.gameObject.SetActive(true);
        toggle.gameObject.SetActive(true);
        image.SetActive(true);

        Assert.Equal(new[] { reporter }, holder.reporters);
        Assert.Equal(new[] { toggle }, holder.boolPersistenceLinks);
        Assert.Equal(new[] { imageBased }, holder.imagesBasedOnCurrentLanguage);
    }

    [Fact]
    public void J4_ALanguageSwitchRelabelsTheUIAndFiresTheEvent()
    {
        LoadCores();
        var reporter = Label(0, 2);
        var toggle = Toggle("Music");
        cores.SetActive(true);
        reporter.gameObject.SetActive(true);
        toggle.gameObject.SetActive(true);
        var fired = 0;
        // The listener counts invocations of the event; the ten frames played before the switch
        // must not fire it, since the count ends at exactly one.
        Core<LocalizationCore>().performedAfterLanguageChange.AddListener(() => fired++);
        PlayFrames(10);
        Assert.Equal("Quit", reporter.GetComponent<Text>().text);
        Assert.Equal("Disabled", toggle.GetComponent<Text>().text);

        // Two frames are enough for both the reporter and the toggle's label to pick up Polish.
        Core<LocalizationCore>().SelectedLanguage = 1;
        PlayFrames(2);

        Assert.Equal("Wyjdź", reporter.GetComponent<Text>().text);
        Assert.Equal("Wyłączone", toggle.GetComponent<Text>().text);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void J5_ToggleShowsItsLabelFlipsAndPersists()
    {
        LoadCores();
        var toggle = Toggle("Subtitles");
        cores.SetActive(true);
        toggle.gameObject.SetActive(true);
        PlayFrames(1);
        Assert.Equal("Disabled", toggle.GetComponent<Text>().text);

        // Trigger flips the state from its starting false to true, relabels the toggle, logs the
        // refresh and stores 1 under the key.
        toggle.Trigger();

        Assert.Equal("Enabled", toggle.GetComponent<Text>().text);
        Assert.Contains("Refreshed Subtitles with True", logs);
        Assert.Equal(1, PersistenceManager.GetInt("Subtitles"));
        // A second toggle on the same key reads the stored value, so it opens as Enabled.
        var again = Toggle("Subtitles");
        again.gameObject.SetActive(true);
        PlayFrames(1);
        Assert.Equal("Enabled", again.GetComponent<Text>().text);
    }

    /// <summary>
    /// Builds a slider link bound to a key and a display type, with its Text and Slider fields set,
    /// and activates it at once.
    /// </summary>
    SliderPersistenceLink Slider(string key, SliderPersistenceLink.DisplayType displayType)
    {
        var gameObject = Inactive("Slider");
        var link = gameObject.AddComponent<SliderPersistenceLink>();
        link.entryName = key;
        link.displayType = displayType;
        StandIn.SetField(link, "textComponent", gameObject.AddComponent<Text>());
        StandIn.SetField(link, "slider", gameObject.AddComponent<Slider>());
        gameObject.SetActive(true);
        return link;
    }

    [Fact]
    public void J6_SliderLoadsShowsAndStoresItsValue()
    {
        PlayerPrefs.SetFloat("Volume", 0.5f);
        PlayerPrefs.SetFloat("Quality", 1f);
        LoadCores();
        cores.SetActive(true);
        // Percent shows the value as a whole percentage, so 0.5 becomes "50%"; Quality turns 1
        // into "Ultra" and, further down, 0.4 into "Medium".
        var volume = Slider("Volume", SliderPersistenceLink.DisplayType.Percent);
        var quality = Slider("Quality", SliderPersistenceLink.DisplayType.Quality);
        PlayFrames(1);
        Assert.Equal(0.5f, volume.GetComponent<Slider>().value);
        Assert.Equal("50%", volume.GetComponent<Text>().text);
        Assert.Equal("Ultra", quality.GetComponent<Text>().text);

        // SliderValueChanged is called after each value change to refresh the text and, as the
        // later assertion shows, to write the value to PlayerPrefs.
        volume.GetComponent<Slider>().value = 0.25f;
        volume.SliderValueChanged();
        quality.GetComponent<Slider>().value = 0.4f;
        quality.SliderValueChanged();

        Assert.Equal("25%", volume.GetComponent<Text>().text);
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("Volume"));
        Assert.Equal("Medium", quality.GetComponent<Text>().text);
    }

    [Fact]
    public void J7_ImageTakesTheSpriteOfTheSelectedLanguageOrKeepsItsOwn()
    {
        PlayerPrefs.SetInt("Language", 1);
        LoadCores();
        cores.SetActive(true);
        var polish = new Sprite();
        var own = new Sprite();
        // The sprite list is indexed by language: the selected Polish index 1 swaps in its sprite,
        // while a null at that index leaves the image's own sprite in place.
        var swapped = ImageWith(own, new List<Sprite> { null, polish });
        var kept = ImageWith(own, new List<Sprite> { new Sprite(), null });
        // After three frames the swap has not happened yet; after eight frames in total it has.
        PlayFrames(3);
        Assert.Same(own, swapped.sprite);

        PlayFrames(5);

        Assert.Same(polish, swapped.sprite);
        Assert.Same(own, kept.sprite);
    }

    /// <summary>
    /// Builds an image with a starting sprite and a per-language substitution list, then activates
    /// it.
    /// </summary>
    Image ImageWith(Sprite sprite, List<Sprite> sprites)
    {
        var gameObject = Inactive("Image");
        var image = gameObject.AddComponent<Image>();
        image.sprite = sprite;
        StandIn.SetField(gameObject.AddComponent<ImageBasedOnCurrentLanguage>(), "spritesToSubstitute", sprites);
        gameObject.SetActive(true);
        return image;
    }

    /// <summary>
    /// Counts how often the task of a Thru node is performed, so the walk can be shown to run it
    /// exactly once.
    /// </summary>
    class CountingThru : Thru
    {
        public int done;

        public override void PerformTask()
        {
            done++;
        }
    }

    [Fact]
    public void J8_DialogueWalkRunsThruTasksAndFollowsBranches()
    {
        // The graph is a chain start, first, thru, second, followed by an If fork whose true exit
        // leads to yes and whose false exit leads to no; no fans out to two answers, to a Thru
        // that leads to a third answer, and to a bare Thru.
        var graph = ScriptableObject.CreateInstance<DTSGraph>();
        var start = graph.AddNode<Start>();
        var first = graph.AddNode<MonoMessage>();
        var thru = graph.AddNode<CountingThru>();
        var second = graph.AddNode<MonoMessage>();
        var fork = graph.AddNode<If>();
        var yes = graph.AddNode<MonoMessage>();
        var no = graph.AddNode<MonoMessage>();
        var answers = new[] { graph.AddNode<Answer>(), graph.AddNode<Answer>(), graph.AddNode<Answer>() };
        var answerThru = graph.AddNode<Thru>();
        Connect(start, first);
        Connect(first, thru);
        Connect(thru, second);
        Connect(second, fork);
        Connect(fork, yes, "exitTrue");
        Connect(fork, no, "exitFalse");
        Connect(no, answers[0]);
        Connect(no, answers[1]);
        Connect(no, answerThru);
        Connect(answerThru, answers[2]);
        Connect(no, graph.AddNode<Thru>());
        Connect(yes, graph.AddNode<TeleportOut>());

        // Stepping from first passes through the Thru node, performing its task on the way, and
        // returns the next message.
        Assert.Same(second, first.GetNextDialogueNode());
        Assert.Equal(1, thru.done);
        Assert.Same(fork, second.GetNextDialogueNode());
        // With no argument the fork is expected to take its false exit, while
        // GetNextDialogueNodeDeterministic(true) takes the true one.
        Assert.Same(no, fork.GetNextDialogueNode());
        Assert.Same(yes, fork.GetNextDialogueNodeDeterministic(true));
        // yes leads only to a TeleportOut, for which the next dialogue node is null.
        Assert.Null(yes.GetNextDialogueNode());
        Assert.Equal(new DialogueNode[] { second }, first.GetDialogueNodesOut());
        // With the argument true the result is first, the message before second; without it the
        // fork is looked through, which gives yes and no.
        Assert.Equal(new DialogueNode[] { first }, second.GetDialogueNodesOut(true));
        Assert.Equal(new DialogueNode[] { yes, no }, second.GetDialogueNodesOut());
        // Answers are gathered both straight from no and through the Thru node in front of the
        // third one; the bare Thru adds nothing.
        Assert.Equal(answers, no.GetAllAnswers());
        Assert.Same(start, first.GetPreviousDialogueNode());
        // A node with no incoming connection has no previous node.
        Assert.Null(graph.AddNode<MonoMessage>().GetPreviousDialogueNode());
    }

    [Fact]
    public void J8_SkillsKnowTheirPreviousAndAvailableSkills()
    {
        var graph = ScriptableObject.CreateInstance<DTSGraph>();
        var root = graph.AddNode<SkillDefinition>();
        var left = graph.AddNode<SkillDefinition>();
        var right = graph.AddNode<SkillDefinition>();
        left.skillID = 4;
        right.skillID = 7;
        Connect(root, left);
        Connect(root, right);

        // Skills use the same exit-to-enter connections; the available skills come back in
        // connection order, either as nodes or as their skillID values.
        Assert.Same(root, right.GetPreviousSkill());
        Assert.Equal(new[] { left, right }, DTSGraph.GetAvailableSkillsFromSkill(root));
        Assert.Equal(new[] { 4, 7 }, DTSGraph.GetAvailableSkillsFromSkillInt(root));
    }
}
