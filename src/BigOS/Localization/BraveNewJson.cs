namespace BigOS.Localization
{
    using System.Collections.Generic;
    using Medicine;
    using Newtonsoft.Json;
    using UnityEngine;

#if UNITY_EDITOR
    using UnityEditor;
#endif

    public class BraveNewJson : MonoBehaviour
    {
        public static string ToJson(List<DialLocEntry> entries)
        {
            var jsonString = "";
            var idName = "ID";
            var contentName = "content";
            var charToAvoidCollisionInJson = '*';
            var beginning = "{\"array\":[";
            var ending = "]}";
            jsonString += beginning;
            var lineNumber = 0;
            foreach (var entry in entries)
            {
                if (lineNumber < entries.Count - 1)
                {
                    jsonString += "{\"" + idName + "\":\"" + IDHelper.ToSignature(entry.id) + "\",\"" + contentName + "\":" + JsonConvert.ToString(entry.content.Replace('"', charToAvoidCollisionInJson)) + "},";
                }
                else
                {
                    jsonString += "{\"" + idName + "\":\"" + IDHelper.ToSignature(entry.id) + "\",\"" + contentName + "\":" + JsonConvert.ToString(entry.content.Replace('"', charToAvoidCollisionInJson)) + "}";
                }
                lineNumber++;
            }
            jsonString += ending;
            return jsonString;
        }

        public static void FormatForCloud(ref string json)
        {
            var beginning = "{\"array\":";
            var ending = "}";
            json = beginning + json + ending;
        }
    }
}
