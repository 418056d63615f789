/*
 * Declares a shared static lock object and an empty parameterless constructor for the data
 * generation service.
 */
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.IDataService;
using System.Windows;

namespace FileVerification.DataService.Areas.RalvaDexNormalZgys
{
    /// <summary>
    /// 数据生成实现
    /// </summary>
    public partial class DataGenerateService_RalvaDexNormalZgys : IDataGenerateService
    {
        /// <summary>
        /// Static, so every instance of this class shares one lock object.
        /// </summary>
        static object lckData = new object();
        public DataGenerateService_RalvaDexNormalZgys()
        {
        }
    }
}
