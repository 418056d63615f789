using LiteDB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileVerification.IDataService;
using FileVerification.Model;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService
{
    public class DataHistoryService : IDataHistoryService
    {
        private   string path;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetData(string key)
        {
            var list = new List<string>();
            // Each call opens and disposes its own database, so no file handle stays open between
            // calls.
            using (var db = new LiteDatabase(@"Data\" + path + @"\data.sell"))
            {
                // A key with no stored values gives an empty collection, so the returned list is
                // empty rather than null.
                var col = db.GetCollection(key);
                var results = col.FindAll();
                foreach (var item in results)
                {
                    // Every stored document is read through its "value" field.
                    list.Add(item["value"].AsString);
                }
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearData(string key)
        {
            using (var db = new LiteDatabase(@"Data\" + path + @"\data.sell"))
            {
                var col = db.GetCollection(key);
                // An empty collection returns early, so DeleteAll runs only when there is
                // something to delete.
                if (col.Count()==0)
                {
                    return;
                }
                col.DeleteAll();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataHistoryService()
        {
            // Set only here, ending with a separator.
            path =Path.Combine( AppDomain.CurrentDomain.BaseDirectory, @"Data\options\");
        }

    }
}
