// Stand-in for the SmartFoxServer 2X client's data (Sfs2X.Entities.Data) and its line encoding
// (Sfs2X.Util): one JSON object a line, each value typed as int, bool, string, object or array.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        int Size();
        int GetInt(string key);
        bool GetBool(string key);
        string GetUtfString(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);
        void PutInt(string key, int val);
        void PutBool(string key, bool val);
        void PutUtfString(string key, string val);
        void PutSFSObject(string key, ISFSObject val);
        void PutSFSArray(string key, ISFSArray val);
    }

    public interface ISFSArray
    {
        int Count { get; }
        ISFSObject GetSFSObject(int index);
        void AddSFSObject(ISFSObject val);
    }

    public class SFSObject : ISFSObject
    {
        internal Dictionary<string, object> degerler = new Dictionary<string, object>();

        public int Size() { return degerler.Count; }

        public int GetInt(string key) { return (int)degerler[key]; }
        public bool GetBool(string key) { return (bool)degerler[key]; }
        public string GetUtfString(string key) { return (string)degerler[key]; }
        public ISFSObject GetSFSObject(string key) { return (ISFSObject)degerler[key]; }
        public ISFSArray GetSFSArray(string key) { return (ISFSArray)degerler[key]; }

        public void PutInt(string key, int val) { degerler[key] = val; }
        public void PutBool(string key, bool val) { degerler[key] = val; }
        public void PutUtfString(string key, string val) { degerler[key] = val; }
        public void PutSFSObject(string key, ISFSObject val) { degerler[key] = val; }
        public void PutSFSArray(string key, ISFSArray val) { degerler[key] = val; }
    }

    public class SFSArray : ISFSArray
    {
        internal List<object> degerler = new List<object>();

        public int Count { get { return degerler.Count; } }
        public ISFSObject GetSFSObject(int index) { return (ISFSObject)degerler[index]; }
        public void AddSFSObject(ISFSObject val) { degerler.Add(val); }
    }
}

namespace Sfs2X.Util
{
    using Sfs2X.Entities.Data;

    // One SFSObject a line: {"key": {"i": 1}}, with "b" bool, "s" string, "o" object, "a" array.
    public static class SFSSatir
    {
        public static string Yaz(SFSObject obj) { return Nesne(obj).ToJsonString(); }

        public static SFSObject Oku(string satir) { return Nesne((JsonObject)JsonNode.Parse(satir)); }

        static JsonObject Nesne(SFSObject obj)
        {
            JsonObject j = new JsonObject();
            foreach (KeyValuePair<string, object> d in obj.degerler) j[d.Key] = Deger(d.Value);
            return j;
        }

        static JsonObject Deger(object d)
        {
            if (d is int) return new JsonObject { ["i"] = (int)d };
            if (d is bool) return new JsonObject { ["b"] = (bool)d };
            if (d is string) return new JsonObject { ["s"] = (string)d };
            if (d is SFSObject) return new JsonObject { ["o"] = Nesne((SFSObject)d) };
            JsonArray a = new JsonArray();
            foreach (object o in ((SFSArray)d).degerler) a.Add(Deger(o));
            return new JsonObject { ["a"] = a };
        }

        static SFSObject Nesne(JsonObject j)
        {
            SFSObject obj = new SFSObject();
            foreach (KeyValuePair<string, JsonNode> d in j) obj.degerler[d.Key] = Deger((JsonObject)d.Value);
            return obj;
        }

        /// <summary>
        /// Only the first key of the value object is read. "i", "b", "s" and "o" give int, bool,
        /// string and object, any other key is read as an array, and an empty object throws
        /// FormatException.
        /// </summary>
        static object Deger(JsonObject j)
        {
            foreach (KeyValuePair<string, JsonNode> d in j)
            {
                if (d.Key == "i") return (int)d.Value;
                if (d.Key == "b") return (bool)d.Value;
                if (d.Key == "s") return (string)d.Value;
                if (d.Key == "o") return Nesne((JsonObject)d.Value);
                SFSArray a = new SFSArray();
                foreach (JsonNode o in (JsonArray)d.Value) a.degerler.Add(Deger((JsonObject)o));
                return a;
            }
            throw new FormatException("Bos deger");
        }
    }
}
