// Stand-in for the SimpleJSON library: a small JSON tree (JObject with JSONClass, JArray and plain
// values). JSON.Parse hands on to System.Text.Json; ToString writes compact JSON, numbers in the
// invariant culture. A missing key or index reads as an empty node: Value "", AsInt 0, Count 0.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public abstract class JObject
	{
		public virtual JObject this[string key]
		{
			// A missing key or index gives a fresh empty node here, unequal to null, whose writes
			// are dropped; SimpleJSON instead gives a placeholder that compares equal to null and,
			// when assigned into, adds itself to its parent.
			get { return new JValue(null, JValue.Kind.Missing); }
			set { }
		}

		public virtual JObject this[int index]
		{
			get { return new JValue(null, JValue.Kind.Missing); }
			set { }
		}

		public virtual string Value
		{
			get { return string.Empty; }
			set { }
		}

		public virtual int Count { get { return 0; } }

		public virtual void Add(string key, JObject item) { }

		public virtual void Add(JObject item) { Add(null, item); }

		public int AsInt
		{
			get
			{
				double number;
				return TryNumber(out number) ? (int)number : 0;
			}
		}

		public float AsFloat
		{
			get
			{
				double number;
				return TryNumber(out number) ? (float)number : 0f;
			}
		}

		bool TryNumber(out double number)
		{
			return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		}

		public override string ToString()
		{
			StringBuilder text = new StringBuilder();
			Write(text);
			return text.ToString();
		}

		internal abstract void Write(StringBuilder text);

		internal static void WriteString(StringBuilder text, string value)
		{
			text.Append('"');
			foreach (char c in value)
			{
				switch (c)
				{
					case '"': text.Append("\\\""); break;
					case '\\': text.Append("\\\\"); break;
					case '\n': text.Append("\\n"); break;
					case '\r': text.Append("\\r"); break;
					case '\t': text.Append("\\t"); break;
					default:
						if (c < ' ')
							text.Append("\\u").Append(((int)c).ToString("x4"));
						else
							text.Append(c);
						break;
				}
			}
			text.Append('"');
		}

		public static implicit operator JObject(string value)
		{
			return value == null ? new JValue(null, JValue.Kind.Null) : new JValue(value, JValue.Kind.String);
		}

		public static implicit operator JObject(int value)
		{
			return new JValue(value.ToString(CultureInfo.InvariantCulture), JValue.Kind.Number);
		}

		public static implicit operator JObject(float value)
		{
			return JValue.FromDouble(value, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static implicit operator JObject(double value)
		{
			return JValue.FromDouble(value, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static implicit operator JObject(bool value)
		{
			return new JValue(value ? "true" : "false", JValue.Kind.Bool);
		}
	}

	/// <summary>A string, number, boolean, null, or the empty node of a missing key.</summary>
	internal class JValue : JObject
	{
		public enum Kind { String, Number, Bool, Null, Missing }

		string text;
		Kind kind;

		public JValue(string text, Kind kind)
		{
			this.text = text;
			this.kind = kind;
		}

		internal static JValue FromDouble(double value, string text)
		{
			if (double.IsNaN(value) || double.IsInfinity(value))
				return new JValue(text, Kind.String);
			return new JValue(text, Kind.Number);
		}

		public override string Value
		{
			get { return text ?? string.Empty; }
			set
			{
				text = value;
				kind = value == null ? Kind.Null : Kind.String;
			}
		}

		internal override void Write(StringBuilder text)
		{
			if (kind == Kind.String)
				WriteString(text, this.text);
			else if (kind == Kind.Number || kind == Kind.Bool)
				text.Append(this.text);
			else
				text.Append("null");
		}
	}

	public class JSONClass : JObject
	{
		readonly List<KeyValuePair<string, JObject>> items = new List<KeyValuePair<string, JObject>>();

		public override JObject this[string key]
		{
			get
			{
				int i = IndexOf(key);
				return i < 0 ? base[key] : items[i].Value;
			}
			set { Add(key, value); }
		}

		public override JObject this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index].Value : base[index]; }
			set
			{
				if (index >= 0 && index < items.Count)
					items[index] = new KeyValuePair<string, JObject>(items[index].Key, value ?? (JObject)(string)null);
			}
		}

		public override int Count { get { return items.Count; } }

		/// <summary>Replaces the value of a key already there; a null key gets a new unique key.</summary>
		public override void Add(string key, JObject item)
		{
			if (key == null)
				key = Guid.NewGuid().ToString("N");
			KeyValuePair<string, JObject> pair = new KeyValuePair<string, JObject>(key, item ?? (JObject)(string)null);
			int i = IndexOf(key);
			if (i < 0)
				items.Add(pair);
			else
				items[i] = pair;
		}

		int IndexOf(string key)
		{
			for (int i = 0; i < items.Count; i++)
				if (items[i].Key == key)
					return i;
			return -1;
		}

		internal override void Write(StringBuilder text)
		{
			text.Append('{');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
					text.Append(',');
				WriteString(text, items[i].Key);
				text.Append(':');
				items[i].Value.Write(text);
			}
			text.Append('}');
		}
	}

	public class JArray : JObject
	{
		readonly List<JObject> items = new List<JObject>();

		public override JObject this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : base[index]; }
			set
			{
				if (index >= 0 && index < items.Count)
					items[index] = value ?? (JObject)(string)null;
				else
					Add(value);
			}
		}

		public override int Count { get { return items.Count; } }

		/// <summary>Appends; the key is not used.</summary>
		public override void Add(string key, JObject item)
		{
			items.Add(item ?? (JObject)(string)null);
		}

		internal override void Write(StringBuilder text)
		{
			text.Append('[');
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
					text.Append(',');
				items[i].Write(text);
			}
			text.Append(']');
		}
	}

	public static class JSON
	{
		/// <summary>Throws on text that is not JSON.</summary>
		public static JObject Parse(string text)
		{
			// System.Text.Json rejects some text that SimpleJSON's own lenient parser reads, such
			// as unquoted keys or values, so such input throws here instead.
			using (JsonDocument doc = JsonDocument.Parse(text))
				return From(doc.RootElement);
		}

		static JObject From(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass obj = new JSONClass();
					foreach (JsonProperty property in element.EnumerateObject())
						obj.Add(property.Name, From(property.Value));
					return obj;
				case JsonValueKind.Array:
					JArray array = new JArray();
					foreach (JsonElement item in element.EnumerateArray())
						array.Add(From(item));
					return array;
				case JsonValueKind.String:
					return new JValue(element.GetString(), JValue.Kind.String);
				case JsonValueKind.Number:
					return new JValue(element.GetRawText(), JValue.Kind.Number);
				case JsonValueKind.True:
					return new JValue("true", JValue.Kind.Bool);
				case JsonValueKind.False:
					return new JValue("false", JValue.Kind.Bool);
				default:
					return new JValue(null, JValue.Kind.Null);
			}
		}
	}
}
