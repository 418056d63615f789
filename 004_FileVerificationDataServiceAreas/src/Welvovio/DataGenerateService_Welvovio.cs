/*
 * Declares a static object field shared across this partial service class.
 */
using FileVerification.Model;

namespace FileVerification.DataService.Areas.Welvovio
{
    public partial class DataGenerateService_Welvovio : IDataService.IDataGenerateService
    {
        /// <summary>
        /// Static, so every instance sees the same object.
        /// </summary>
        private static object _syncLock = new object();
    }
}
