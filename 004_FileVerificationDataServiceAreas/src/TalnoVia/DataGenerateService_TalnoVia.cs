/*
 * Declares a single static field on the TalnoVia data generation service.
 */
using FileVerification.IDataService;
using FileVerification.Model;
using LiteDB;
using System.Collections.Concurrent;

namespace FileVerification.DataService.Areas.TalnoVia
{
    public partial class DataGenerateService_TalnoVia : IDataGenerateService
    {
        /// <summary>
        /// Being static, one field is shared across every instance of this service.
        /// </summary>
        private static object syncRoot;
    }
}
