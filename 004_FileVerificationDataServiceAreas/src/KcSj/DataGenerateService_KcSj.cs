/*
 * Part of a partial IDataGenerateService implementation, declaring one static lock field.
 */
using FileVerification.IDataService;
using FileVerification.Model;
using LiteDB;

namespace FileVerification.DataService.Areas.KcSj
{
    public partial class DataGenerateService_KcSj : IDataGenerateService
    {
        /// <summary>
        /// Static, so every instance of the class shares this one field.
        /// </summary>
        private static object lockObject;
    }
}
