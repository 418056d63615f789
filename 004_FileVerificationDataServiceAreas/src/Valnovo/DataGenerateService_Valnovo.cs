/*
 * Adds a single static lock object to this partial IDataGenerateService implementation.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using LiteDB;

namespace FileVerification.DataService.Areas.Valnovo
{
    public partial class DataGenerateService_Valnovo : IDataGenerateService
    {
        /// <summary>
        /// Being static, one lock object is shared by every instance.
        /// </summary>
        private static object _lockData = new object();
    }
}
