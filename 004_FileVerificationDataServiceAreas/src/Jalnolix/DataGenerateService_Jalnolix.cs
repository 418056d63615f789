/*
 * One part of a partial data service class implementing IDataGenerateService.
 */
using FileVerification.IDataService;

namespace FileVerification.DataService.Areas.Jalnolix
{
    /// <summary>
    /// <para>数据服务</para>
    /// </summary>
    public partial class DataGenerateService_Jalnolix : IDataGenerateService
    {
        /// <summary>
        /// Static, so all instances share this one lock object.
        /// </summary>
        private static object lockObject = new object();
    }
}
