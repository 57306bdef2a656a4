/*
 * Runs the spreadsheet export and import jobs for the vocabulary and the dialogues against a local
 * HTTP web app that keeps its tables in a JSON file inside the test's working folder. Each test
 * exports, edits that file the way a person would edit the sheet, imports, and then checks both
 * the in-memory entries and the stored tables. Table reads one table back from the file, Edit
 * changes it row by row, and Dialogues sets up the dialogue ID system with the Meeting graph
 * before any export.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using BigOS.GoogleFairy;
using BigOS.Localization;
using BigOS.Localization.DialogueSystem;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The sheet jobs against the web app stand-in, started on a free port with its own data file.
/// </summary>
public class SheetTests : SceneTest
{
    readonly HttpListener webApp;
    readonly string dataFile;
    MonoMessage hello;
    MonoMessage answer;

    public SheetTests()
    {
        dataFile = Path.Combine(workDir, "sheets.json");
        // Binding to port 0 lets the system choose a free port, which is read and released before
        // the web app listens on it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        webApp = SheetsWebApp.Start(port, dataFile);
        LoadCores();
        // The connection points at that port; the spreadsheet id "sheet" is also the top-level key
        // that Table and Edit use in the data file.
        var connection = cores.AddComponent<GoogleFairyCore>().driveConnectionLocalization.connectionData;
        connection.spreadsheetId = "sheet";
        connection.webAppUrl = "http://127.0.0.1:" + port + "/";
    }

    public override void Dispose()
    {
        // The listener is stopped before the base class deletes the folder that holds its data
        // file.
        webApp.Stop();
        base.Dispose();
    }

    JObject Table(string name)
    {
        // The file is read afresh on each call, so the result reflects the latest export or edit.
        return (JObject)JObject.Parse(File.ReadAllText(dataFile))["sheet"][name];
    }

    /// <summary>
    /// What a person does in the sheet: a column added, or a cell changed, row by row.
    /// </summary>
    void Edit(string table, string column, Func<JObject, string> value)
    {
        var data = JObject.Parse(File.ReadAllText(dataFile));
        var header = (JArray)data["sheet"][table]["header"];
        // A column already in the header is not added twice; a null from value leaves that row's
        // cell untouched, while an empty string clears it.
        if (!header.Any(p => (string)p == column)) header.Add(column);
        foreach (JObject row in data["sheet"][table]["rows"])
        {
            var text = value(row);
            if (text != null) row[column] = text;
        }
        File.WriteAllText(dataFile, data.ToString());
    }

    DialogueIDsSystem Dialogues()
    {
        var ids = Core<DialogueIDsSystem>();
        ids.tableName = "Dialogues";
        ids.testTableName = "DialoguesTest";
        ids.bestTranslationTableName = "Best";
        ids.fixedTableName = "Fixed";
        var graph = Meeting(out hello, out answer);
        Core<DialogueCore>().dtsGraphs.Add(graph);
        cores.SetActive(true);
        ((Start)graph.GetStart()).GenerateStructure();
        return ids;
    }

    [Fact]
    public void J11_VocabularyRoundTripStoresTheTranslatorsColumn()
    {
        StandIn.SetField(tree, "tableName", "Vocabulary");
        cores.SetActive(true);

        tree.CreateSpreadsheet();
        tree.UpdateLanguages();
        tree.sourceBranch.categories[1].currentEntries[1].autoTranslation = null;
        tree.Export();
        // Polish is set only on the Play row, and the Source cell of the Quit row gets a marker
        // text, which the import is expected to turn into disableForHumanTranslation on that entry
        // in every branch.
        Edit("Vocabulary", "Polish", row => (string)row["Name"] == "Play" ? "Zagraj" : null);
        Edit("Vocabulary", "Source", row => (string)row["Name"] == "Quit" ? "Disabled for translation" : null);
        tree.Import();
        // Exporting again after the import has to keep both the translator's Polish cell and the
        // marker.
        tree.Export();

        Assert.Equal("Zagraj", tree.languageBranches[1].categories[0].currentEntries[0].humanTranslation);
        Assert.Equal("Zagraj", tree.languageBranches[1].categories[0].currentEntries[0].GetString());
        Assert.Equal("", tree.languageBranches[0].categories[0].currentEntries[0].humanTranslation);
        Assert.All(tree.languageBranches, p => Assert.True(p.categories[0].currentEntries[2].disableForHumanTranslation));
        Assert.Contains("Human translations imported", logs);
        var table = Table("Vocabulary");
        Assert.Equal(new[] { "Category", "Name", "Source", "English", "Polish" }, table["header"].Select(p => (string)p));
        // The 18 Menu entries plus the 2 Messages entries give 20 rows.
        Assert.Equal(20, table["rows"].Count());
        Assert.Equal("Zagraj", (string)table["rows"][0]["Polish"]);
        Assert.Equal("Disabled for translation", (string)table["rows"][2]["Source"]);
    }

    [Fact]
    public void J16_DialogueExportSendsTheSourceLinesWithTotals()
    {
        var ids = Dialogues();
        // English has only an automatic translation while Polish has both; the best-translation
        // table is expected to take the automatic text for English and the human text for Polish.
        languages.availableLanguages[0].dialogueBranch.translatedEntries.Add(new DialogueEntry { id = hello.id, autoTranslation = "Hello, Bob!" });
        languages.availableLanguages[1].dialogueBranch.translatedEntries.Add(new DialogueEntry { id = hello.id, autoTranslation = "Cześć", humanTranslation = "Cześć, Bob." });

        ids.CreateSpreadsheet();
        ids.ExportToSpreadsheet();
        ids.ExportToSpreadsheetTest();
        ids.ExportToBestTranslationSpreadsheet();

        var table = Table("Dialogues");
        Assert.Equal(new[] { "ID", "content", "dialogue", "interlocutor", "emote", "directions" }, table["header"].Select(p => (string)p));
        // The first row follows the header order: id, source line, graph name, speaker name, emote
        // name, and an empty direction.
        Assert.Equal(new[] { hello.GetIDS(), "Hello, Bob.", "Meeting", "Ada", "Happy", "" }, ((JObject)table["rows"][0]).Properties().Select(p => (string)p.Value));
        Assert.Equal("whispering", (string)table["rows"][1]["directions"]);
        // Totals count the source lines: "Hello, Bob." and "Hi, Ada." have 2 + 2 = 4 words and 11
        // + 8 = 19 characters.
        Assert.Equal(4, (int)table["words"]);
        Assert.Equal(19, (int)table["characters"]);
        Assert.Equal(2, Table("DialoguesTest")["rows"].Count());
        var best = Table("Best");
        Assert.Equal(new[] { "Hello, Bob!", "Cześć, Bob." }, new[] { (string)best["rows"][0]["Language 1"], (string)best["rows"][0]["Language 2"] });
        // The answer line has no Polish entry, so its cell is empty.
        Assert.Equal("", (string)best["rows"][1]["Language 2"]);
    }

    [Fact]
    public void J17_ImportTakesTheHumanTranslationOnlyWhenTheSheetChanged()
    {
        var ids = Dialogues();
        ids.CreateSpreadsheet();
        ids.ExportToSpreadsheet();
        // Every English cell is blanked and only the hello row gets Polish text.
        Edit("Dialogues", "English", row => "");
        Edit("Dialogues", "Polish", row => (string)row["ID"] == hello.GetIDS() ? "Cześć, Bob." : "");

        // The second import finds no change and only logs "Dialogues up-to-date", so the update
        // and the storing of human translations are each logged once.
        Core<DialogueCore>().MaybeImportDataFromSpreadsheet(false);
        Core<DialogueCore>().MaybeImportDataFromSpreadsheet(false);

        Assert.Equal("Cześć, Bob.", ids.GetContentByIdAndLanguage(hello.id, 1));
        // With an empty Polish cell, the content for the answer comes back as its source line.
        Assert.Equal("Hi, Ada.", ids.GetContentByIdAndLanguage(answer.id, 1));
        Assert.Equal(1, logs.Count(p => p == "Dialogues has been updated"));
        Assert.Equal(1, logs.Count(p => p.StartsWith("StoreHumanTranslationData")));
        Assert.Contains("Dialogues up-to-date", logs);

        // A fresh export counts as a change in the sheet, so the next import updates again.
        ids.ExportToSpreadsheet();
        Core<DialogueCore>().MaybeImportDataFromSpreadsheet(false);
        Assert.Equal(2, logs.Count(p => p == "Dialogues has been updated"));
    }

    [Fact]
    public void J17_BestFixedAndTestTablesImportTheSameWay()
    {
        var ids = Dialogues();
        languages.availableLanguages[1].dialogueBranch.translatedEntries.Add(new DialogueEntry { id = hello.id, autoTranslation = "Cześć" });
        // The best table is round-tripped without edits, and the Polish automatic text comes back
        // as the human translation.
        ids.ExportToBestTranslationSpreadsheet();
        ids.ImportFromBestTranslationSpreadsheet(false);
        Assert.Equal("Cześć", ids.GetEntireDialogueEntry(hello.id, 1).humanTranslation);

        ids.ExportToSpreadsheetTest();
        Edit("DialoguesTest", "English", row => "");
        Edit("DialoguesTest", "Polish", row => (string)row["ID"] == answer.GetIDS() ? "Cześć, Ada." : "");
        ids.ImportFromSpreadsheetTest(false);
        Assert.Equal("Cześć, Ada.", ids.GetContentByIdAndLanguage(answer.id, 1));

        var data = JObject.Parse(File.ReadAllText(dataFile));
        // The Fixed table is written straight into the data file with no export first; its cells
        // override the content in both languages.
        data["sheet"]["Fixed"] = JObject.FromObject(new { header = new[] { "ID", "English", "Polish" }, rows = new[] { new { ID = hello.GetIDS(), English = "Hello there, Bob.", Polish = "Witaj, Bob." } } });
        File.WriteAllText(dataFile, data.ToString());
        ids.ImportFromFixedTranslationSpredsheet(false);
        Assert.Equal("Hello there, Bob.", ids.GetContentByIdAndLanguage(hello.id, 0));
        Assert.Equal("Witaj, Bob.", ids.GetContentByIdAndLanguage(hello.id, 1));
    }
}
