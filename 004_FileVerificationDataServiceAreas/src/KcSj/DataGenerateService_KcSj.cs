using FileVerification.Common.Log;
using FileVerification.Common.Tools;
using FileVerification.Common.Tools.XmlTool;
using FileVerification.DataService.Areas.KcSj.Dataset;
using FileVerification.EnvironmentUtil.db.Entity;
using FileVerification.IDataService;
using FileVerification.IDataService.IDataProvider;
using FileVerification.Model;
using FileVerification.Model.Dto;
using LiteDB;

namespace FileVerification.DataService.Areas.KcSj
{
    public partial class DataGenerateService_KcSj : IDataGenerateService
    {
        /// <summary>
        /// Static, so every instance shares one lock object; it must be assigned before any lock
        /// uses it, because locking on null throws.
        /// </summary>
        private static object lockObject;
    }
}
