/*
 * Declares one part of a partial class that implements IDataGenerateService.
 */
using FileVerification.IDataService;
using FileVerification.Model;
using Newtonsoft.Json;

namespace FileVerification.DataService.Areas.RalvaDexNormalZgys
{
    public partial class DataGenerateService_RalvaDexNormalZgys : IDataGenerateService
    {
        /// <summary>
        /// Static, so all instances share this one field.
        /// </summary>
        private static object syncRoot;
    }
}
