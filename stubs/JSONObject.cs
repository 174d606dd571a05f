// Stands in for the JSONObject library the ad bridge uses; parsing and writing are handed on to
// Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    private JToken token;

    public JSONObject()
    {
        token = new JObject();
    }

    public JSONObject(string text)
    {
        token = JToken.Parse(text);
    }

    private JSONObject(JToken token)
    {
        this.token = token;
    }

    public float n
    {
        get { return (float)token; }
    }

    // A missing field gives null.
    public JSONObject this[string name]
    {
        get
        {
            JToken field = token[name];
            return field == null ? null : new JSONObject(field);
        }
    }

    public void AddField(string name, int value)
    {
        token[name] = value;
    }

    public override string ToString()
    {
        return token.ToString(Formatting.None);
    }
}
