// Stand-in for App42's JSON storage (com.shephertz.app42.paas.sdk.csharp.storage): documents kept in this process, saved, found by a query, and deleted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
    /// <summary>
    /// Only equality, in-list and and are defined here, unlike App42's Operator, which also has
    /// comparisons such as greater-than, less-than, like and or.
    /// </summary>
    public static class Operator
    {
        public const string EQUALS = "$eq";
        public const string INLIST = "$in";
        public const string AND = "$and";
    }

    public class Query
    {
        internal string m_Key;
        internal object m_Value;
        internal string m_Operator;
        internal Query m_Left;
        internal Query m_Right;

        internal bool Matches(string json)
        {
            if (m_Operator == Operator.AND)
            {
                return m_Left.Matches(json) && m_Right.Matches(json);
            }
            JToken field = JObject.Parse(json)[m_Key];
            if (field == null)
            {
                return false;
            }
            if (m_Operator == Operator.INLIST)
            {
                return ((IEnumerable)m_Value).Cast<object>().Any(v => v.ToString() == field.ToString());
            }
            return m_Value.ToString() == field.ToString();
        }
    }

    public static class QueryBuilder
    {
        public static Query Build(string key, object value, string op)
        {
            return new Query { m_Key = key, m_Value = value, m_Operator = op };
        }

        public static Query CompoundOperator(Query left, string op, Query right)
        {
            return new Query { m_Left = left, m_Operator = op, m_Right = right };
        }
    }

    public class Storage : App42Response
    {
        private readonly List<JSONDocument> m_JsonDocList;

        internal Storage(IEnumerable<StorageService.Document> documents)
        {
            m_JsonDocList = documents.Select(d => new JSONDocument(d.Id, d.Json)).ToList();
        }

        public IList<JSONDocument> GetJsonDocList()
        {
            return m_JsonDocList;
        }

        public class JSONDocument
        {
            private readonly string m_DocId;
            private readonly string m_JsonDoc;

            internal JSONDocument(string docId, string jsonDoc)
            {
                m_DocId = docId;
                m_JsonDoc = jsonDoc;
            }

            public string GetDocId()
            {
                return m_DocId;
            }

            public string GetJsonDoc()
            {
                return m_JsonDoc;
            }
        }
    }

    public class StorageService
    {
        internal class Document
        {
            public string Id;
            public string Db;
            public string Collection;
            /// <summary>
            /// The App42API logged-in user when the document was saved.
            /// </summary>
            public string Owner;
            public string Json;
        }

        internal static readonly List<Document> Documents = new List<Document>();

        internal static IEnumerable<Document> InCollection(string dbName, string collectionName)
        {
            return Documents.Where(d => d.Db == dbName && d.Collection == collectionName);
        }

        public void InsertJSONDocument(string dbName, string collectionName, string json, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () => new Storage(new[] { Insert(dbName, collectionName, json) }));
        }

        public void SaveOrUpdateDocumentByKeyValue(string dbName, string collectionName, string key, string value, string newJsonDoc, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () =>
            {
                Query query = QueryBuilder.Build(key, value, Operator.EQUALS);
                Document document = InCollection(dbName, collectionName).FirstOrDefault(d => query.Matches(d.Json));
                if (document == null)
                {
                    document = Insert(dbName, collectionName, newJsonDoc);
                }
                document.Json = newJsonDoc;
                document.Owner = App42API.LoggedInUser;
                return new Storage(new[] { document });
            });
        }

        public void FindAllDocuments(string dbName, string collectionName, int max, int offset, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () => Found(InCollection(dbName, collectionName).Skip(offset).Take(max)));
        }

        public void FindDocumentsByQuery(string dbName, string collectionName, Query query, App42CallBack requestCallback)
        {
            FindDocumentsByQueryWithPaging(dbName, collectionName, query, int.MaxValue, 0, requestCallback);
        }

        public void FindDocumentsByQueryWithPaging(string dbName, string collectionName, Query query, int max, int offset, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () => Found(InCollection(dbName, collectionName).Where(d => query.Matches(d.Json)).Skip(offset).Take(max)));
        }

        public void DeleteDocumentById(string dbName, string collectionName, string docId, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () =>
            {
                if (Documents.RemoveAll(d => d.Db == dbName && d.Collection == collectionName && d.Id == docId) == 0)
                {
                    throw new App42NotFoundException("Document by id " + docId + " not found.");
                }
                return new App42Response();
            });
        }

        public void DeleteDocumentsByQuery(string dbName, string collectionName, Query query, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () =>
            {
                if (Documents.RemoveAll(d => d.Db == dbName && d.Collection == collectionName && query.Matches(d.Json)) == 0)
                {
                    throw new App42NotFoundException("No document found for the query.");
                }
                return new App42Response();
            });
        }

        private static Document Insert(string dbName, string collectionName, string json)
        {
            Document document = new Document { Id = Guid.NewGuid().ToString("N"), Db = dbName, Collection = collectionName, Owner = App42API.LoggedInUser, Json = json };
            Documents.Add(document);
            return document;
        }

        private static Storage Found(IEnumerable<Document> documents)
        {
            List<Document> found = documents.ToList();
            if (found.Count == 0)
            {
                throw new App42NotFoundException("No document found.");
            }
            return new Storage(found);
        }
    }
}
