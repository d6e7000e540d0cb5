// Stand-in of the JSONObject plug-in for running the game here: a JSON tree built and written by
// System.Text.Json, with the members the game calls.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    public enum Type
    {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL
    }

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public double n;
    public bool b;

    /// <summary>
    /// In this stub a parameterless JSONObject starts as an empty object, while the plug-in's
    /// parameterless constructor leaves it a null value until AddField turns it into an object, so
    /// IsNull is false here where the plug-in gives true.
    /// </summary>
    public JSONObject()
    {
        type = Type.OBJECT;
    }

    public JSONObject(Type t)
    {
        type = t;
    }

    public JSONObject(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return;
        }

        using (var document = JsonDocument.Parse(json))
        {
            Read(document.RootElement);
        }
    }

    private JSONObject(JsonElement element)
    {
        Read(element);
    }

    public bool IsNull
    {
        get { return type == Type.NULL; }
    }

    public JSONObject this[string key]
    {
        get { return GetField(key); }
    }

    public bool HasField(string name)
    {
        return keys.Contains(name);
    }

    public JSONObject GetField(string name)
    {
        int index = keys.IndexOf(name);
        return index < 0 ? null : list[index];
    }

    public void AddField(string name, JSONObject value)
    {
        if (type != Type.OBJECT)
        {
            // An array or empty value turns into an object, its items keyed by their index.
            keys.Clear();
            for (int index = 0; index < list.Count; index++)
            {
                keys.Add(index.ToString(CultureInfo.InvariantCulture));
            }

            type = Type.OBJECT;
        }

        keys.Add(name);
        list.Add(value ?? new JSONObject(Type.NULL));
    }

    public void AddField(string name, string value) { AddField(name, new JSONObject(Type.STRING) { str = value }); }
    public void AddField(string name, bool value) { AddField(name, new JSONObject(Type.BOOL) { b = value }); }
    public void AddField(string name, int value) { AddField(name, new JSONObject(Type.NUMBER) { n = value }); }
    public void AddField(string name, long value) { AddField(name, new JSONObject(Type.NUMBER) { n = value }); }
    public void AddField(string name, float value) { AddField(name, new JSONObject(Type.NUMBER) { n = value }); }
    public void AddField(string name, double value) { AddField(name, new JSONObject(Type.NUMBER) { n = value }); }

    public override string ToString()
    {
        using (var stream = new MemoryStream())
        {
            using (var writer = new Utf8JsonWriter(stream))
            {
                Write(writer);
            }

            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private void Read(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (var property in element.EnumerateObject())
                {
                    keys.Add(property.Name);
                    list.Add(new JSONObject(property.Value));
                }

                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (var item in element.EnumerateArray())
                {
                    list.Add(new JSONObject(item));
                }

                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = element.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                n = element.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = element.GetBoolean();
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    private void Write(Utf8JsonWriter writer)
    {
        switch (type)
        {
            case Type.OBJECT:
                writer.WriteStartObject();
                for (int index = 0; index < list.Count; index++)
                {
                    writer.WritePropertyName(keys[index]);
                    list[index].Write(writer);
                }

                writer.WriteEndObject();
                break;
            case Type.ARRAY:
                writer.WriteStartArray();
                foreach (var item in list)
                {
                    item.Write(writer);
                }

                writer.WriteEndArray();
                break;
            case Type.STRING:
                writer.WriteStringValue(str);
                break;
            case Type.NUMBER:
                writer.WriteNumberValue(n);
                break;
            case Type.BOOL:
                writer.WriteBooleanValue(b);
                break;
            default:
                writer.WriteNullValue();
                break;
        }
    }
}
