using FileVerification.Common.Helper;
using FileVerification.DataService.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.Model.DTO;
using FileVerification.Model.Entity.PACS;
using FileVerification.Model.Entity.YL_YSSJ;
using LiteDB;
using System.Collections.Concurrent;

namespace FileVerification.DataService.Areas.TalnoVia
{
    public partial class DataGenerateService_TalnoVia : IDataGenerateService
    {
        /// <summary>
        /// Static, so every instance of this service shares this one object, and locking on it
        /// serialises work across all instances.
        /// </summary>
        private static object syncRoot;
    }
}
