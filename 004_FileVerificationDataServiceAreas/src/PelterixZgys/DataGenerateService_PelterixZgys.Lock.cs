/*
 * Holds one private static lock object shared by all instances of this partial class.
 */
using FileVerification.IDataService;
using FileVerification.Model;

namespace FileVerification.DataService.Areas.PelterixZgys
{
    public partial class DataGenerateService_PelterixZgys : IDataGenerateService
    {
        /// <summary>
        /// Being static, locking on it serializes callers across every service instance.
        /// </summary>
        private static object lockObject = new object();
    }
}
