// Stand-in for the spreadsheet web app that BigOS.GoogleFairy.Drive talks to; not the real web app.
// A small HTTP service on 127.0.0.1: `SheetsWebApp PORT DATAFILE`. It keeps each spreadsheet's tables
// in the JSON data file (header, rows, date of the last change), which a person may edit as a
// translator edits the sheet: a translator's column is a name added to a table's header, with its
// text in the rows. The file is read for every request, so such edits count at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Table
{
    public List<string> header = new List<string>();
    public List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
    public string lastUpdate = "";
    public int words;
    public int characters;
}

public static class SheetsWebApp
{
    static readonly object fileLock = new object();

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("Sheets web app stand-in on http://127.0.0.1:" + args[0] + "/ with " + args[1]);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string dataFile)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                var request = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
                string answer;
                lock (fileLock) answer = Answer(request, dataFile);
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static string Answer(JObject request, string dataFile)
    {
        var data = File.Exists(dataFile)
            ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Table>>>(File.ReadAllText(dataFile))
            : new Dictionary<string, Dictionary<string, Table>>();
        var query = (string)request["query"];
        var tableName = (string)request["table"];
        var spreadsheetId = (string)request["spreadsheetId"];
        if (!data.TryGetValue(spreadsheetId, out var tables)) data[spreadsheetId] = tables = new Dictionary<string, Table>();
        tables.TryGetValue(tableName, out var table);
        var answerType = query;
        string payload = "", value = "";

        switch (query)
        {
            case "CreateTable":
                value = table == null ? "created" : "exists";
                if (table == null) tables[tableName] = new Table { header = request["columns"].ToObject<List<string>>(), lastUpdate = Now() };
                break;
            case "UpdateColumns":
                table = Existing(tables, tableName);
                var columns = request["columns"].ToObject<List<string>>();
                table.header = columns.Concat(table.header.Where(p => !columns.Contains(p))).ToList();
                table.lastUpdate = Now();
                value = string.Join(", ", table.header);
                break;
            case "UpdateList":
            case "UpdateLocalization":
            case "UpdateBestTranslationList":
                table = Existing(tables, tableName);
                var key = query == "UpdateLocalization" ? "Name" : "ID";
                foreach (JObject entry in JObject.Parse((string)request["payload"])["array"])
                {
                    var row = table.rows.FirstOrDefault(p => p.TryGetValue(key, out var v) && v == (string)entry[key]);
                    if (row == null) table.rows.Add(row = new Dictionary<string, string>());
                    foreach (var cell in Cells(entry, table.header))
                    {
                        if (!table.header.Contains(cell.Key)) table.header.Add(cell.Key);
                        row[cell.Key] = cell.Value;
                    }
                }
                table.words = (int?)request["words"] ?? 0;
                table.characters = (int?)request["characters"] ?? 0;
                table.lastUpdate = Now();
                value = table.rows.Count + " rows, " + table.words + " words, " + table.characters + " characters";
                break;
            case "GetTable":
            case "GetTableFixed":
            case "GetTableExtended":
                answerType = query == "GetTableFixed" ? query : "GetTable";
                var read = new JObject();
                if (table != null)
                    for (int i = 0; i < table.rows.Count; i++)
                        read[i.ToString()] = new JObject(table.header.Select(h => new JProperty(h, table.rows[i].TryGetValue(h, out var v) ? v ?? "" : "")));
                payload = read.ToString(Formatting.None);
                value = table == null ? "no such table" : table.rows.Count + " rows";
                break;
            case "GetUpdateDate":
                value = table == null ? "" : table.lastUpdate;
                break;
        }

        if (!query.StartsWith("Get")) File.WriteAllText(dataFile, JsonConvert.SerializeObject(data, Formatting.Indented));
        return JsonConvert.SerializeObject(new { QueryType = answerType, objType = tableName, payload, value });
    }

    static Table Existing(Dictionary<string, Table> tables, string tableName)
    {
        if (!tables.TryGetValue(tableName, out var table)) tables[tableName] = table = new Table();
        return table;
    }

    /// <summary>
    /// A row's cells: its fields in order; a list of translations fills one column per language,
    /// the ones after the six source columns, with the human translation, else the automatic one.
    /// </summary>
    static IEnumerable<KeyValuePair<string, string>> Cells(JObject entry, List<string> header)
    {
        foreach (var property in entry.Properties())
        {
            if (property.Value is JArray translations)
            {
                for (int i = 0; i < translations.Count; i++)
                {
                    var human = (string)translations[i]["humanTranslation"];
                    var column = 6 + i < header.Count ? header[6 + i] : "Language " + (i + 1);
                    yield return new KeyValuePair<string, string>(column, string.IsNullOrEmpty(human) ? (string)translations[i]["autoTranslation"] ?? "" : human);
                }
            }
            else
            {
                yield return new KeyValuePair<string, string>(property.Name, (string)property.Value ?? "");
            }
        }
    }

    static string Now()
    {
        return DateTime.UtcNow.ToString("o");
    }
}
