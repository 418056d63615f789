/*
 * Keeps a separate list of string values for each key in a LiteDB file named data.sell, with each
 * key as its own collection of documents that hold a single "value" field. Each method opens and
 * disposes its own database connection, so the only shared state is the folder path. Saving a
 * value removes any equal value, appends the new one, then trims the oldest documents beyond the
 * limit. History reads return the stored JSON strings deserialized into FieldHistoryInfo.
 */
using LiteDB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileVerification.IDataService;
using FileVerification.Model;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace FileVerification.DataService
{
    public class DataHistoryService : IDataHistoryService
    {
        /// <summary>
        /// Folder holding the database file, which every method combines with "data.sell".
        /// </summary>
        private   string path;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetData(string key)
        {
            // Stays empty when the key has no documents.
            var list = new List<string>();
            using (var db = new LiteDatabase(Path.Combine(path, "data.sell")))
            {
                var col = db.GetCollection(key);
                var results = col.FindAll();
                foreach (var item in results)
                {
                    // Each document is read through its "value" field as a string, the shape
                    // AddData writes.
                    list.Add(item["value"].AsString);
                }
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearData(string key)
        {
            using (var db = new LiteDatabase(Path.Combine(path, "data.sell")))
            {
                var col = db.GetCollection(key);
                // An empty collection returns without deleting anything.
                if (col.Count()==0)
                {
                    return;
                }
                col.DeleteAll();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FieldHistoryInfo> GetHistoryData(string key, int top = 10)
        {
            // Newest first; each stored value is a serialized FieldHistoryInfo.
            return GetData(key).AsEnumerable().Reverse().Take(top)
                .Select(x => JsonConvert.DeserializeObject<FieldHistoryInfo>(x)).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveHistoryData(List<KeyValueItem> datas, int limit = 10)
        {
            foreach (var item in datas)
            {
                // Each pair is saved and trimmed on its own, so the limit applies per key.
                SaveHistoryData(item.Key, item.Value, limit);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveHistoryData(string key, string value, int limit = 10)
        {
            // A value already stored moves to the newest place; only the newest limit values stay.
            RemoveData(key, value);
            AddData(key, value);
            using (var db = new LiteDatabase(Path.Combine(path, "data.sell")))
            {
                var col = db.GetCollection(key);
                // Sorted by _id so that the first entries are treated as the oldest.
                var all = col.FindAll().OrderBy(x => x["_id"]).ToList();
                // With a limit of 10 and 12 documents, Take(2) deletes the two oldest. At or below
                // the limit, Math.Max gives 0 and nothing is deleted.
                foreach (var old in all.Take(Math.Max(0, all.Count - limit)))
                {
                    col.Delete(old["_id"]);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveData(string key, string value)
        {
            using (var db = new LiteDatabase(Path.Combine(path, "data.sell")))
            {
                // Deletes every document whose value equals the argument.
                db.GetCollection(key).DeleteMany(Query.EQ("value", value));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddData(string key, string value)
        {
            using (var db = new LiteDatabase(Path.Combine(path, "data.sell")))
            {
                // Inserted without an _id, so LiteDB assigns one.
                db.GetCollection(key).Insert(new BsonDocument { ["value"] = value });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataHistoryService()
        {
            // Set only here, ending with a separator; the folder is made here, as LiteDB does not.
            path =Path.Combine( AppDomain.CurrentDomain.BaseDirectory, @"Data\options\");
            Directory.CreateDirectory(path);
        }

    }
}
