// Stand-in for the App42 cloud SDK's storage service: queries, paging and inserts answered on the next frame
// from the local document store (see DocumentStore.cs). A query that finds nothing answers
// App42Exception 404 / 2608.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
	/// <summary>
	/// The App42 SDK's Operator has more members, among them NOT_EQUALS, LESS_THAN, LIKE and OR;
	/// only these three exist here.
	/// </summary>
	public enum Operator { EQUALS, GREATER_THAN, AND }

	public enum OrderByType { ASCENDING, DESCENDING }

	/// <summary>A condition on one key, or two queries joined by AND.</summary>
	public class Query
	{
		internal string Key;
		internal object Value;
		internal Operator Op;
		internal Query Left;
		internal Query Right;

		internal bool Matches(JsonObject doc)
		{
			if (Op == Operator.AND)
				return Left.Matches(doc) && Right.Matches(doc);
			JsonNode field = doc[Key];
			if (field == null || Value == null)
				return false;
			if (Op == Operator.GREATER_THAN)
				return DocumentStore.Compare(field, Value) > 0;
			return DocumentStore.Compare(field, Value) == 0;
		}
	}

	public static class QueryBuilder
	{
		public static Query Build(string key, object value, Operator op)
		{
			if (op == Operator.AND)
				throw new ArgumentException("AND joins queries: use CompoundOperator");
			return new Query { Key = key, Value = value, Op = op };
		}

		public static Query CompoundOperator(Query q1, Operator op, Query q2)
		{
			if (op != Operator.AND)
				throw new ArgumentException("Only AND joins queries");
			return new Query { Op = Operator.AND, Left = q1, Right = q2 };
		}
	}

	public class Storage
	{
		public class JSONDocument
		{
			readonly string docId;
			readonly string jsonDoc;

			public JSONDocument(string docId, string jsonDoc)
			{
				this.docId = docId;
				this.jsonDoc = jsonDoc;
			}

			public string GetDocId() { return docId; }
			public string GetJsonDoc() { return jsonDoc; }
		}

		readonly IList<JSONDocument> docs;

		public Storage(IList<JSONDocument> docs)
		{
			this.docs = docs;
		}

		public IList<JSONDocument> GetJsonDocList() { return docs; }
	}

	public class StorageService
	{
		public void FindDocumentsByQuery(string db, string collection, Query q, App42CallBack cb)
		{
			if (Reply.Offline(cb))
				return;
			Answer(db, collection, Find(db, collection, q), cb);
		}

		/// <summary>
		/// Filters, orders by the key (numbers as numbers, else ordinal text; documents without
		/// the key last), skips offset documents and takes max.
		/// </summary>
		public void FindDocsWithQueryPagingOrderBy(string db, string collection, Query q, int max, int offset,
			string orderByKey, OrderByType type, App42CallBack cb)
		{
			if (Reply.Offline(cb))
				return;
			List<StoredDoc> found = Find(db, collection, q);
			List<StoredDoc> withKey = found.Where(d => d.Json[orderByKey] != null).ToList();
			List<StoredDoc> ordered = type == OrderByType.DESCENDING
				? withKey.OrderByDescending(d => d.Json[orderByKey], NodeComparer.Instance).ToList()
				: withKey.OrderBy(d => d.Json[orderByKey], NodeComparer.Instance).ToList();
			ordered.AddRange(found.Where(d => d.Json[orderByKey] == null));
			Answer(db, collection, ordered.Skip(Math.Max(0, offset)).Take(Math.Max(0, max)).ToList(), cb);
		}

		public void InsertJSONDocument(string db, string collection, string json, App42CallBack cb)
		{
			if (Reply.Offline(cb))
				return;
			JsonObject doc;
			try
			{
				doc = JsonNode.Parse(json) as JsonObject;
			}
			catch (Exception)
			{
				doc = null;
			}
			if (doc == null)
			{
				Reply.Failure(cb, new App42Exception("Bad Request: the document is not a JSON object", 400, 1400));
				return;
			}
			StoredDoc stored = DocumentStore.Insert(db, collection, doc);
			Reply.Success(cb, ToStorage(new List<StoredDoc> { stored }));
		}

		static List<StoredDoc> Find(string db, string collection, Query q)
		{
			return DocumentStore.All(db, collection).Where(d => q == null || q.Matches(d.Json)).ToList();
		}

		static void Answer(string db, string collection, List<StoredDoc> docs, App42CallBack cb)
		{
			if (docs.Count == 0)
				Reply.Failure(cb, new App42Exception("Not Found: no document in '" + db + "/" + collection
					+ "' matches the query", 404, 2608));
			else
				Reply.Success(cb, ToStorage(docs));
		}

		static Storage ToStorage(List<StoredDoc> docs)
		{
			return new Storage(docs.Select(d => new Storage.JSONDocument(d.Id, DocumentStore.ToText(d.Json))).ToList());
		}

		class NodeComparer : IComparer<JsonNode>
		{
			public static readonly NodeComparer Instance = new NodeComparer();

			public int Compare(JsonNode a, JsonNode b)
			{
				return DocumentStore.Compare(a, b);
			}
		}
	}
}
