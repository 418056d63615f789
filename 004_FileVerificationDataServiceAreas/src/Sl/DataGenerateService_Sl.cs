/*
 * Declares one part of a partial service class implementing IDataGenerateService; this part adds
 * only a static field.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.Model;
using Newtonsoft.Json;

namespace FileVerification.DataService.Areas.Sl
{
    public partial class DataGenerateService_Sl : IDataGenerateService
    {
        /// <summary>
        /// Being static, one value is shared by every instance and all partial parts of this class.
        /// </summary>
        private static object sharedObject;
    }
}
