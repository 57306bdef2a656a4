/*
 * Gives every test a fresh working copy of the project's Assets folder, a captured log, and
 * helpers for building the localization cores and small dialogue graphs. The constructor resets
 * shared state, copies the assets into a new temporary folder and makes that folder the current
 * directory, so relative paths such as "Assets/Resources/..." read and write the copy. Dispose
 * undoes these steps and deletes the folder. Because the current directory, Application's log
 * event and static dictionaries are shared by the whole process, test parallelization is switched
 * off for the assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BigOS.Localization;
using BigOS.Localization.DialogueSystem;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a new scene, a copy of the shipped Assets/ as its working folder, and the log.
/// </summary>
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// Found once per process by climbing up from the test binaries to the first folder that holds
    /// both Assets and src.
    /// </summary>
    static readonly string root = FindRoot();
    /// <summary>
    /// A new GUID for each instance keeps each test's folder apart from every other test and from
    /// earlier runs.
    /// </summary>
    protected readonly string workDir = Path.Combine(Path.GetTempPath(), "loc-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> logs = new List<string>();
    protected AvailableLanguages languages;
    protected LocalizationTree tree;
    protected GameObject cores;
    protected DTSGraph characters;

    protected SceneTest()
    {
        StandIn.Reset();
        // The static ID dictionary is replaced so that dialogue IDs from an earlier test cannot
        // carry over.
        DialogueIDsSystem.IDsDictionary = new Dictionary<uint, DialLocEntry>();
        CopyFolder(Path.Combine(root, "Assets"), Path.Combine(workDir, "Assets"));
        Directory.SetCurrentDirectory(workDir);
        // Every log message is collected into logs, which the tests search for expected lines.
        Application.logMessageReceived += OnLog;
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        StandIn.Reset();
        // Leaves the working folder before deleting it recursively.
        Directory.SetCurrentDirectory(root);
        Directory.Delete(workDir, true);
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        logs.Add(condition);
    }

    /// <summary>
    /// The shipped languages and vocabulary, and an inactive object with the cores; the
    /// characters graph holds Ada (0), Bob (1) and the direction "whispering".
    /// </summary>
    protected void LoadCores()
    {
        languages = Host.LoadLanguages();
        tree = Host.LoadVocabulary(languages);
        characters = ScriptableObject.CreateInstance<DTSGraph>();
        characters.name = "Characters";
        // Ada keeps the default index, so only Bob is given an explicit index of 1.
        characters.AddNode<InterlocutorData>().interlocutor = "Ada";
        var bob = characters.AddNode<InterlocutorData>();
        bob.interlocutor = "Bob";
        bob.index = 1;
        characters.AddNode<DialogueLabel>().content = "whispering";
        cores = Host.BuildCores(languages, tree, characters);
    }

    protected T Core<T>() where T : Component
    {
        return cores.GetComponent<T>();
    }

    protected static GameObject Inactive(string name)
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    protected static void PlayFrames(int count)
    {
        for (int i = 0; i < count; i++) StandIn.PlayFrame();
    }

    /// <summary>
    /// Connects the named output port, "exit" by default, to the target's "enter" port; If nodes
    /// pass "exitTrue" or "exitFalse" instead.
    /// </summary>
    protected static void Connect(XNode.Node from, XNode.Node to, string exit = "exit")
    {
        from.GetOutputPort(exit).Connect(to.GetInputPort("enter"));
    }

    /// <summary>
    /// A dialogue graph "Meeting": Start, then Ada's "Hello, Bob.", then Bob's "Hi, Ada." whispering.
    /// </summary>
    protected static DTSGraph Meeting(out MonoMessage hello, out MonoMessage answer)
    {
        var graph = ScriptableObject.CreateInstance<DTSGraph>();
        graph.name = "Meeting";
        var start = graph.AddNode<Start>();
        hello = graph.AddNode<MonoMessage>();
        hello.content = "Hello, Bob.";
        // Emote 1 is exported as "Happy" and directions 1 as the label "whispering", as the sheet
        // tests expect.
        hello.emote = 1;
        answer = graph.AddNode<MonoMessage>();
        answer.content = "Hi, Ada.";
        answer.interlocutor = 1;
        answer.directions = 1;
        answer.stageDirections = "quietly";
        Connect(start, hello);
        Connect(hello, answer);
        return graph;
    }

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "Assets")) || !Directory.Exists(Path.Combine(dir.FullName, "src"))) dir = dir.Parent;
        return dir.FullName;
    }

    static void CopyFolder(string from, string to)
    {
        // Copies every file below from, recreating its relative subfolders under to.
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
    }
}
