/*
 * Declares the PelterixZgys implementation of IDataGenerateService, holding one static lock
 * object.
 */
using System.Windows;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.EnvironmentUtil;

namespace FileVerification.DataService.Areas.PelterixZgys
{
    public partial class DataGenerateService_PelterixZgys : IDataGenerateService
    {
        /// <summary>
        /// Static, so every instance of this service shares this single lock.
        /// </summary>
        private static object lockObject = new object();
    }
}
