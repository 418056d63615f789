using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model.Areas.Talrato;
using FileVerification.Model.Common;
using FileVerification.Model.Embedded;
using FileVerification.Model.EnumDefinition;
using FileVerification.Model.Geo;
using LiteDB;

namespace FileVerification.DataService.Areas.Valnovo
{
    public partial class DataGenerateService_Valnovo : IDataGenerateService
    {
        /// <summary>
        /// Static, so one lock object is shared by every instance of this partial class across all
        /// its files.
        /// </summary>
        private static object _lockData = new object();
    }
}
