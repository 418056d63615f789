/*
 * Declares part of a partial data-generation service class that holds one static object.
 */
using FileVerification.IDataService;
using System.Xml.XPath;

namespace FileVerification.DataService.Areas.Jaltalin
{
    /// <summary>
    /// 数据生成
    /// </summary>
    public partial class DataGenerateService_Jaltalin : IDataGenerateService
    {
        /// <summary>
        /// Static, so every instance of the class shares this single object.
        /// </summary>
        static object m_syncIdRoot = new object();
    }
}
