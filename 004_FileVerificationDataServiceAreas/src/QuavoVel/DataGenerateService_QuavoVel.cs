/*
 * Declares one part of a partial class implementing IDataGenerateService, adding a single static
 * field.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;

namespace FileVerification.DataService.Areas.QuavoVel
{
    public partial class DataGenerateService_QuavoVel : IDataGenerateService
    {
        /// <summary>
        /// Static, so one reference is shared by all instances.
        /// </summary>
        private static object syncRoot;
    }
}
