// The start: a short console program that plays Unity's part for the localization and dialogue
// code. It loads the shipped assets, builds a small scene, plays frames and prints what the screen
// shows, then switches the language and prints it again. Debug's lines go to standard error.
using System;
using BigOS.Localization;
using BigOS.Localization.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        var languages = Host.LoadLanguages();
        var tree = Host.LoadVocabulary(languages);

        var characters = ScriptableObject.CreateInstance<DTSGraph>();
        characters.name = "Characters";
        var ada = characters.AddNode<InterlocutorData>();
        ada.interlocutor = "Ada";
        var bob = characters.AddNode<InterlocutorData>();
        bob.interlocutor = "Bob";
        bob.index = 1;
        characters.AddNode<DialogueLabel>().content = "whispering";

        var dialogue = ScriptableObject.CreateInstance<DTSGraph>();
        dialogue.name = "Meeting";
        var start = dialogue.AddNode<Start>();
        var hello = dialogue.AddNode<MonoMessage>();
        hello.content = "Hello, Bob.";
        var answer = dialogue.AddNode<MonoMessage>();
        answer.content = "Hi, Ada. Quiet, please.";
        answer.interlocutor = 1;
        answer.stageDirections = "whispering";
        start.GetOutputPort("exit").Connect(hello.GetInputPort("enter"));
        hello.GetOutputPort("exit").Connect(answer.GetInputPort("enter"));
        hello.LoadEmotes();
        languages.availableLanguages[1].dialogueBranch.translatedEntries.Add(new DialogueEntry { id = hello.id, humanTranslation = "Cześć, Bob." });
        languages.availableLanguages[1].dialogueBranch.translatedEntries.Add(new DialogueEntry { id = answer.id, humanTranslation = "Cześć, Ada. Proszę ciszej.", directions = "szeptem" });

        var cores = Host.BuildCores(languages, tree, characters);
        var dialogueCore = cores.GetComponent<DialogueCore>();
        dialogueCore.dtsGraphs.Add(dialogue);

        var label = new GameObject("Welcome label");
        label.SetActive(false);
        label.AddComponent<Text>();
        var reporter = label.AddComponent<LocalizationReporter>();
        reporter.SetCategoryEntry(1, 0);
        reporter.formatActive = true;
        reporter.formattingData = new[] { "Ada" };

        var toggle = new GameObject("Subtitles toggle");
        toggle.SetActive(false);
        StandIn.SetField(toggle.AddComponent<BoolPersistenceLink>(), "enableDisableText", toggle.AddComponent<Text>());
        StandIn.SetField(toggle.GetComponent<BoolPersistenceLink>(), "boolLinkString", "Subtitles");

        cores.SetActive(true);
        label.SetActive(true);
        toggle.SetActive(true);
        start.GenerateStructure();

        var localizationCore = cores.GetComponent<LocalizationCore>();
        for (int language = 0; language < localizationCore.AmountOfLanguages(); language++)
        {
            localizationCore.SelectedLanguage = language;
            for (int frame = 0; frame < 10; frame++) StandIn.PlayFrame();
            Console.WriteLine("== " + localizationCore.GiveMeLanguageNameInTheNameOfTheLanguage(language) + " ==");
            Console.WriteLine(label.GetComponent<Text>().text);
            Console.WriteLine("Subtitles: " + toggle.GetComponent<Text>().text);
            foreach (var line in dialogueCore.GetDialogueLines(dialogue, dialogueCore.GetInterlocutorList(), languages.availableLanguages[language]))
            {
                Console.WriteLine(line);
            }
            Console.WriteLine();
        }
    }
}
