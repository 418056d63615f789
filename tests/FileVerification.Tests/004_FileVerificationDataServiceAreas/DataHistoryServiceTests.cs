using System;
using System.Linq;
using FileVerification.DataService;
using FileVerification.Model;
using Newtonsoft.Json;
using Xunit;

namespace FileVerification.Tests.DataServiceAreas
{
    public class DataHistoryServiceTests
    {
        private static string Entry(string value) =>
            JsonConvert.SerializeObject(new FieldHistoryInfo { ProjectName = "P", Value = value });

        [Fact]
        public void SavedHistoryComesBackNewestFirstWithinTheLimit()
        {
            var service = new DataHistoryService();
            // A fresh key per run keeps stored history from earlier runs out of the result.
            string key = "hist_" + Guid.NewGuid().ToString("N");
            service.SaveHistoryData(key, Entry("a"), 2);
            service.SaveHistoryData(key, Entry("b"), 2);
            service.SaveHistoryData(key, Entry("a"), 2);
            service.SaveHistoryData(key, Entry("c"), 2);

            // Re-saving "a" moves it to the front instead of adding it twice, so the list runs c,
            // a, b and the limit of 2 cuts it to c, a.
            var values = service.GetHistoryData(key).Select(x => x.Value).ToList();
            Assert.Equal(new[] { "c", "a" }, values);
        }

        [Fact]
        public void PlainListAddRemoveAndClear()
        {
            var service = new DataHistoryService();
            string key = "list_" + Guid.NewGuid().ToString("N");
            // Entries come back in the order they were added.
            service.AddData(key, @"C:\a.xml");
            service.AddData(key, @"C:\b.xml");
            service.RemoveData(key, @"C:\a.xml");
            Assert.Equal(new[] { @"C:\b.xml" }, service.GetData(key));

            service.ClearData(key);
            Assert.Empty(service.GetData(key));
        }
    }
}
