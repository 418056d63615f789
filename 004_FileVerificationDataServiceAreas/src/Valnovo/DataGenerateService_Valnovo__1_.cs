using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using Newtonsoft.Json;

namespace FileVerification.DataService.Areas.Valnovo
{
    public partial class DataGenerateService_Valnovo : IDataGenerateService
    {
    }
}
