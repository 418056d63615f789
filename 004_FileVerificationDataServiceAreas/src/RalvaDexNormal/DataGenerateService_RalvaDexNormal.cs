using System.Windows;

namespace FileVerification.DataService.Areas.RalvaDexNormal
{
    /// <summary>
    /// 比选文件的验证
    /// </summary>
    public partial class DataGenerateService_RalvaDexNormal : IDataService.IDataGenerateService
    {
        //为了保证多线程时候的线程安全（防止同一个时刻执行）
        private static object thislocker = new object();
    }
}
