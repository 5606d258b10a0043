// Replacement for the outside JSON library: JSonParser.Parse, JsonObject (a node: indexer by key, Print) and
// JsonValue (a leaf: GetRaw, GetAsBool), handing on to System.Text.Json. Malformed text throws.
using System.Text.Json;

public static class JSonParser
{
	public static JsonObject Parse(string text) { return JsonObject.Wrap(JsonDocument.Parse(text).RootElement); }
}

public class JsonObject
{
	protected JsonElement m_element;

	internal static JsonObject Wrap(JsonElement element)
	{
		JsonObject node = element.ValueKind == JsonValueKind.Object || element.ValueKind == JsonValueKind.Array ? new JsonObject() : new JsonValue();
		node.m_element = element;
		return node;
	}

	public JsonObject this[string key] { get { return Wrap(m_element.GetProperty(key)); } }
	public void Print() { UnityEngine.Debug.Log(m_element.GetRawText()); }
}

public class JsonValue : JsonObject
{
	public string GetRaw() { return m_element.ValueKind == JsonValueKind.String ? m_element.GetString() : m_element.GetRawText(); }

	public bool GetAsBool(out bool value)
	{
		value = false;
		if (m_element.ValueKind == JsonValueKind.True || m_element.ValueKind == JsonValueKind.False) { value = m_element.GetBoolean(); return true; }
		return m_element.ValueKind == JsonValueKind.String && bool.TryParse(m_element.GetString(), out value);
	}
}
