using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using Medicine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BigOS.GoogleFairy
{
    /// <summary>
    /// Sends each request to the spreadsheet web app over HTTP and hands its answer to
    /// responseCallback. An answer that arrives while another is being handled waits for it, so a
    /// handler that sends a new request has finished before that request's answer is handed on.
    /// </summary>
    public static class Drive
    {
        public enum QueryType
        {
            CreateTable,
            UpdateColumns,
            UpdateList,
            UpdateLocalization,
            UpdateBestTranslationList,
            GetTable,
            GetTableFixed,
            GetTableExtended,
            GetUpdateDate
        }

        [Serializable]
        public class DataContainer
        {
            public QueryType QueryType;
            public string objType;
            public string payload;
            public string value;
        }

        public static event Action<DataContainer> responseCallback;

        static readonly HttpClient client = new HttpClient();
        static readonly Queue<DataContainer> answers = new Queue<DataContainer>();
        static bool handingOn;

        public static void CreateTable(string[] columns, string tableName, bool runtime = false)
        {
            Send(QueryType.CreateTable, new { table = tableName, columns }, null);
        }

        public static void UpdateColumns(string[] columns, string tableName, bool runtime = false)
        {
            Send(QueryType.UpdateColumns, new { table = tableName, columns }, null);
        }

        public static void UpdateList(int words, int characters, string json, string tableName, string spreadsheetId, bool runtime = false)
        {
            Send(QueryType.UpdateList, new { table = tableName, payload = json, words, characters }, spreadsheetId);
        }

        public static void UpdateLocalization(int words, int characters, string json, string tableName, string spreadsheetId, bool runtime = false)
        {
            Send(QueryType.UpdateLocalization, new { table = tableName, payload = json, words, characters }, spreadsheetId);
        }

        public static void UpdateBestTranslationList(string json, string tableName, string spreadsheetId, bool runtime = false)
        {
            Send(QueryType.UpdateBestTranslationList, new { table = tableName, payload = json }, spreadsheetId);
        }

        public static void GetTable(string tableName, string spreadsheetId, bool runtime = false)
        {
            Send(QueryType.GetTable, new { table = tableName }, spreadsheetId);
        }

        public static void GetTableFixed(string tableName, string spreadsheetId, bool runtime = false)
        {
            Send(QueryType.GetTableFixed, new { table = tableName }, spreadsheetId);
        }

        public static void GetTableExtended(string tableName, string spreadsheetId, bool runtime = false)
        {
            Send(QueryType.GetTableExtended, new { table = tableName }, spreadsheetId);
        }

        public static void GetUpdateDate(string tableName, string spreadsheetId, bool runtime = false)
        {
            Send(QueryType.GetUpdateDate, new { table = tableName }, spreadsheetId);
        }

        static void Send(QueryType query, object fields, string spreadsheetId)
        {
            var connection = RuntimeHelpers.Singleton<GoogleFairyCore>.GetInstance().driveConnectionLocalization.connectionData;
            var body = JObject.FromObject(fields);
            body["query"] = query.ToString();
            body["spreadsheetId"] = spreadsheetId ?? connection.spreadsheetId;
            var message = new HttpRequestMessage(HttpMethod.Post, connection.webAppUrl) { Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json") };
            var response = client.Send(message);
            var answer = JsonConvert.DeserializeObject<DataContainer>(new StreamReader(response.Content.ReadAsStream()).ReadToEnd());
            Debug.Log("Drive " + answer.QueryType + " " + answer.objType + ": " + answer.value);

            answers.Enqueue(answer);
            if (handingOn) return;
            handingOn = true;
            try
            {
                while (answers.Count > 0) responseCallback?.Invoke(answers.Dequeue());
            }
            finally
            {
                handingOn = false;
            }
        }
    }
}
