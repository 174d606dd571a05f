// Stands in for the SimpleJson library the store receipt check uses; parsing is handed on to
// Newtonsoft.Json.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SimpleJson
{
    public static class SimpleJson
    {
        public static T DeserializeObject<T>(string json)
        {
            // Dates stay text, as they are in the JSON.
            return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }
    }

    // A missing field reads as "", 0 or false.
    public class JsonObject : Dictionary<string, object>
    {
        public string GetString(string key)
        {
            return Convert.ToString(this.GetValueOrDefault(key));
        }

        public long GetLong(string key)
        {
            return Convert.ToInt64(this.GetValueOrDefault(key));
        }

        public bool GetBoolean(string key)
        {
            return Convert.ToBoolean(this.GetValueOrDefault(key));
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
