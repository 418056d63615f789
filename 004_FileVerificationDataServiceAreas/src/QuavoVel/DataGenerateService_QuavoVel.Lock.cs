/*
 * Holds one part of the QuavoVel data generation service: a static object shared by all instances,
 * and a constructor that does no setup.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.Model;
using System.Linq.Expressions;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Windows;

namespace FileVerification.DataService.Areas.QuavoVel
{
    public partial class DataGenerateService_QuavoVel : IDataGenerateService
    {
        #region 全局变量
        /// <summary>
        /// Being static, one object serves every instance, so any lock taken on it blocks callers
        /// across the whole process, not per instance.
        /// </summary>
        private static object obj = new object();
        #endregion
        public DataGenerateService_QuavoVel()
        {
           
        }

    }
}
