using FileVerification.DataService.Util;
using FileVerification.Common.Mvvm;
using FileVerification.IDataService;
using FileVerification.Common.Log;
using FileVerification.DataService.Common.Xml;
using FileVerification.Common.Excel;
using FileVerification.DataService.Common.Business;
using FileVerification.DataService.Common.ExportRules;
using System.Xml.XPath;
using FileVerification.Common.Encrypt;
using FileVerification.Common.Zip;

namespace FileVerification.DataService.Areas.Jaltalin
{
    /// <summary>
    /// 数据生成
    /// </summary>
    public partial class DataGenerateService_Jaltalin : IDataGenerateService
    {
        /// <summary>
        /// Static, so one lock object is shared by every instance of this service; callers must
        /// take it before generating identifiers so concurrent generation cannot produce
        /// duplicates.
        /// </summary>
        static object m_syncIdRoot = new object();
    }
}
