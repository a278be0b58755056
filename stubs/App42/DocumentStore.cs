// Stand-in for the App42 cloud's document database: a folder of JSON files,
// GAME_STORE_DIR (default ./gamestore) / <db> / <collection> / <docId>.json, one document a file.
// Shared by the storage, user, social and custom code stand-ins.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace com.shephertz.app42.paas.sdk.csharp
{
	internal class StoredDoc
	{
		public string Id;
		public JsonObject Json;
	}

	internal static class DocumentStore
	{
		static readonly JsonSerializerOptions writeOptions =
			new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static long lastIdMs;

		public static string Root
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_STORE_DIR");
				return Path.GetFullPath(string.IsNullOrEmpty(dir) ? "gamestore" : dir);
			}
		}

		static string Folder(string db, string collection)
		{
			return Path.Combine(Root, db, collection);
		}

		/// <summary>Every readable document of the collection, oldest first.</summary>
		public static List<StoredDoc> All(string db, string collection)
		{
			List<StoredDoc> docs = new List<StoredDoc>();
			string folder = Folder(db, collection);
			if (!Directory.Exists(folder))
				return docs;
			string[] files = Directory.GetFiles(folder, "*.json");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				try
				{
					JsonObject json = JsonNode.Parse(File.ReadAllText(file)) as JsonObject;
					if (json != null)
						docs.Add(new StoredDoc { Id = Path.GetFileNameWithoutExtension(file), Json = json });
				}
				catch (Exception) { }
			}
			return docs;
		}

		/// <summary>
		/// Writes a new document. Its id is a time-ordered Guid (one millisecond apart at least),
		/// so file names sort in the order the documents were made.
		/// </summary>
		public static StoredDoc Insert(string db, string collection, JsonObject json)
		{
			long ms = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), lastIdMs + 1);
			lastIdMs = ms;
			DateTimeOffset time = DateTimeOffset.FromUnixTimeMilliseconds(ms);
			StoredDoc doc = new StoredDoc { Id = Guid.CreateVersion7(time).ToString("N"), Json = json };
			Save(db, collection, doc);
			return doc;
		}

		public static void Save(string db, string collection, StoredDoc doc)
		{
			string folder = Folder(db, collection);
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, doc.Id + ".json"), ToText(doc.Json));
		}

		public static void Delete(string db, string collection, StoredDoc doc)
		{
			File.Delete(Path.Combine(Folder(db, collection), doc.Id + ".json"));
		}

		public static string ToText(JsonNode json)
		{
			return json.ToJsonString(writeOptions);
		}

		/// <summary>The first document whose field equals the value (see Same).</summary>
		public static StoredDoc FindFirst(string db, string collection, string key, object value)
		{
			foreach (StoredDoc doc in All(db, collection))
				if (Same(doc.Json[key], value))
					return doc;
			return null;
		}

		// Field values: numbers compare as numbers when both sides are numbers, anything else by
		// its text (strings as they are, numbers and booleans as JSON writes them).

		public static bool IsNumber(JsonNode node, out double number)
		{
			number = 0;
			if (node == null || node.GetValueKind() != JsonValueKind.Number)
				return false;
			return double.TryParse(node.ToJsonString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		}

		public static bool IsNumber(object value, out double number)
		{
			number = 0;
			if (value is JsonNode)
				return IsNumber((JsonNode)value, out number);
			if (value is int || value is long || value is float || value is double || value is decimal
				|| value is short || value is byte || value is uint || value is ulong)
			{
				number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				return true;
			}
			return false;
		}

		public static string Text(object value)
		{
			if (value == null)
				return null;
			if (value is JsonNode)
			{
				JsonNode node = (JsonNode)value;
				return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
			}
			if (value is bool)
				return (bool)value ? "true" : "false";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public static int Compare(JsonNode field, object value)
		{
			double a, b;
			if (IsNumber(field, out a) && IsNumber(value, out b))
				return a.CompareTo(b);
			return string.CompareOrdinal(Text(field), Text(value));
		}

		public static bool Same(JsonNode field, object value)
		{
			if (field == null || value == null)
				return false;
			return Compare(field, value) == 0;
		}

		/// <summary>A counter field read as a number (a number, or text holding one), else 0.</summary>
		public static int Counter(JsonNode field)
		{
			double number;
			if (IsNumber(field, out number))
				return (int)number;
			int parsed;
			return int.TryParse(Text(field), NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed) ? parsed : 0;
		}
	}
}
