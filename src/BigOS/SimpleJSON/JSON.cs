using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BigOS.SimpleJSON
{
    /// <summary>
    /// Parses JSON text into a JSONNode; the parsing itself is Newtonsoft.Json's.
    /// </summary>
    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            return new JSONNode(JToken.Parse(json));
        }
    }

    /// <summary>
    /// One value of a parsed document. An object or array is walked as key and value pairs, in
    /// document order; a missing key or index reads as an empty cell.
    /// </summary>
    public class JSONNode : IEnumerable<KeyValuePair<string, JSONNode>>
    {
        readonly JToken token;

        public JSONNode(JToken token)
        {
            this.token = token;
        }

        /// <summary>
        /// The n-th value of an object or array.
        /// </summary>
        public JSONNode this[int index]
        {
            get
            {
                var values = token is JObject obj ? obj.PropertyValues().ToList() : token.Children().ToList();
                return new JSONNode(index < values.Count ? values[index] : null);
            }
        }

        public JSONNode this[string key]
        {
            get { return new JSONNode(token[key]); }
        }

        public static implicit operator string(JSONNode node)
        {
            if (node.token == null) return "";
            return node.token.Type == JTokenType.String ? (string)node.token : node.token.ToString(Formatting.None);
        }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            if (token is JObject obj)
            {
                foreach (var property in obj.Properties())
                {
                    yield return new KeyValuePair<string, JSONNode>(property.Name, new JSONNode(property.Value));
                }
                yield break;
            }
            int i = 0;
            foreach (var child in token.Children())
            {
                yield return new KeyValuePair<string, JSONNode>((i++).ToString(), new JSONNode(child));
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return token == null ? "" : token.ToString(Formatting.None);
        }
    }
}
