using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace DorvaDex.Data
{
	/// <summary>
	/// One JSON value. Object and array children are in list (object keys in keys, in order); str holds
	/// a string's value, or the text of a number or bool. Text that does not parse gives a JSON null.
	/// </summary>
	public class JSONObject : IEnumerable
	{
		private JsonValueKind _kind = JsonValueKind.Null;

		public List<JSONObject> list = new List<JSONObject>();
		public List<string> keys = new List<string>();
		public string Key;
		public string str;

		public JSONObject(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					Load(doc.RootElement);
				}
			}
			catch (JsonException)
			{
			}
		}

		private JSONObject(JsonElement element)
		{
			Load(element);
		}

		private void Load(JsonElement element)
		{
			_kind = element.ValueKind;
			switch (_kind)
			{
				case JsonValueKind.Object:
					foreach (JsonProperty property in element.EnumerateObject())
					{
						keys.Add(property.Name);
						list.Add(new JSONObject(property.Value) { Key = property.Name });
					}
					break;
				case JsonValueKind.Array:
					foreach (JsonElement item in element.EnumerateArray())
					{
						list.Add(new JSONObject(item));
					}
					break;
				case JsonValueKind.String:
					str = element.GetString();
					break;
				case JsonValueKind.Null:
					break;
				default:
					str = element.GetRawText();
					break;
			}
		}

		public string baseString
		{
			get { return _kind == JsonValueKind.String ? str : ToString(); }
		}

		public JSONObject this[int index]
		{
			get { return list[index]; }
		}

		public JSONObject GetField(string key)
		{
			int index = keys.IndexOf(key);
			return index < 0 ? null : list[index];
		}

		public bool HasField(string key)
		{
			return keys.Contains(key);
		}

		public bool TryGetField(string key, out JSONObject value)
		{
			value = GetField(key);
			return value != null;
		}

		/// <summary>
		/// Yields each child's str, for foreach (string s in json) over an array of strings.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			foreach (JSONObject item in list)
			{
				yield return item.str;
			}
		}

		public override string ToString()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					Write(writer);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private void Write(Utf8JsonWriter writer)
		{
			switch (_kind)
			{
				case JsonValueKind.Object:
					writer.WriteStartObject();
					for (int i = 0; i < list.Count; i++)
					{
						writer.WritePropertyName(keys[i]);
						list[i].Write(writer);
					}
					writer.WriteEndObject();
					break;
				case JsonValueKind.Array:
					writer.WriteStartArray();
					foreach (JSONObject item in list)
					{
						item.Write(writer);
					}
					writer.WriteEndArray();
					break;
				case JsonValueKind.String:
					writer.WriteStringValue(str);
					break;
				case JsonValueKind.Null:
					writer.WriteNullValue();
					break;
				default:
					writer.WriteRawValue(str);
					break;
			}
		}

		/// <summary>
		/// False for a missing node, JSON null and JSON false.
		/// </summary>
		public static implicit operator bool(JSONObject o)
		{
			return o != null && o._kind != JsonValueKind.Null && o._kind != JsonValueKind.False;
		}
	}
}
