// Small working replacement of SimpleJSON (namespace SimpleJSON: JSON, JSONNode), written from the scripts' calls;
// the parsing is LitJson's (JsonMapper.ToObject, JsonData).
using System;
using System.Globalization;
using LitJson;

namespace SimpleJSON
{
    public static class JSON
    {
        // Throws when the text is not JSON.
        public static JSONNode Parse(string aJSON)
        {
            JsonData data = JsonMapper.ToObject(aJSON);
            if (data == null)
                throw new FormatException("Not JSON: " + aJSON);
            return new JSONNode(data);
        }
    }

    // A value of a parsed document. A missing key or index gives an empty node (Value "", AsInt 0, Count 0).
    public class JSONNode
    {
        readonly JsonData data;

        internal JSONNode(JsonData data)
        {
            this.data = data;
        }

        public JSONNode this[string aKey]
        {
            get { return new JSONNode(data != null && data.IsObject && data.ContainsKey(aKey) ? data[aKey] : null); }
        }

        public JSONNode this[int aIndex]
        {
            get { return new JSONNode(data != null && data.IsArray && aIndex >= 0 && aIndex < data.Count ? data[aIndex] : null); }
        }

        // The number of members of an object or an array; 0 for anything else.
        public int Count
        {
            get { return data != null && (data.IsObject || data.IsArray) ? data.Count : 0; }
        }

        // A string's text; the JSON text of anything else.
        public string Value
        {
            get { return data == null ? "" : data.IsString ? (string)data : data.ToJson(); }
        }

        public int AsInt
        {
            get { return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0; }
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }
    }
}
