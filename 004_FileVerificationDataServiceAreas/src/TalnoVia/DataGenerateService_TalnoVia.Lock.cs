using System.Windows;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using Newtonsoft.Json;

namespace FileVerification.DataService.Areas.TalnoVia
{
    public partial class DataGenerateService_TalnoVia : IDataGenerateService
    {
        //对象锁
        private static object _databaseSave = new object();
    }
}
