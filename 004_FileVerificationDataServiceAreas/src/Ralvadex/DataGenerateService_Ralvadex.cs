/*
 * Declares part of the IDataGenerateService implementation for the Ralvadex area, adding one
 * static object shared by every instance.
 */
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.Model;
using LiteDB;
using System.Runtime.Versioning;

namespace FileVerification.DataService.Areas.Ralvadex
{
    public partial class DataGenerateService_Ralvadex : IDataGenerateService
    {
        /// <summary>
        /// Created once for the type rather than per instance.
        /// </summary>
        private static object sharedState = new object();
    }
}
