/*
 * Declares part of a data-generation service that implements IDataGenerateService, holding one
 * shared lock object and an empty parameterless constructor.
 */
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.EnvironmentUtil;
using LiteDB;

namespace FileVerification.DataService.Areas.Valnovo
{
    /// <summary>
    /// 陕施工程公司陕西二院数据校验生成服务层 
    /// </summary>
    public partial class DataGenerateService_Valnovo : IDataGenerateService
    {
        #region "记录日志"
        /// <summary>
        /// Static, so every instance shares this one object, and locking on it serializes callers
        /// across all instances rather than within one.
        /// </summary>
        private static readonly object obj = new object();//锁
        #endregion "记录日志"

        ///<summary>
        /// 构造函数
        /// </summary>
        public DataGenerateService_Valnovo()
        {

        }
    }
}
