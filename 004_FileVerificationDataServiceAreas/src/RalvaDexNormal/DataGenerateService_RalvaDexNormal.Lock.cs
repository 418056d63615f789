/*
 * Adds one static lock object to the partial generate service, shared by every instance.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;

namespace FileVerification.DataService.Areas.RalvaDexNormal
{
    public partial class DataGenerateService_RalvaDexNormal : IDataGenerateService
    {
        /// <summary>
        /// Because the field is static, locking on it serializes callers across all instances, not
        /// per object.
        /// </summary>
        private static object _lockObjet = new object();

    }
}
