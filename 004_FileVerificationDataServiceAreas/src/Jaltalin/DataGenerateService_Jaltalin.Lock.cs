/*
 * Adds one static lock object to the partial class DataGenerateService_Jaltalin, which implements
 * IDataGenerateService.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;

namespace FileVerification.DataService.Areas.Jaltalin
{
    /// <summary>
    /// 公路项目,数据同步
    /// </summary>
    public partial class DataGenerateService_Jaltalin : IDataGenerateService
    {
        /// <summary>
        /// Being static, one object is shared by all instances, so a lock on it spans them all.
        /// </summary>
        private static object _syncRoot = new object();
    }
}
