/*
 * Gives this partial service class one static lock object, shared by every instance, and an empty
 * constructor.
 */
using FileVerification.IDataService;

namespace FileVerification.DataService.Areas.KcSj
{
    public partial class DataGenerateService_KcSj : IDataGenerateService
    {
        static object s_LockObj = new object();
        public DataGenerateService_KcSj()
        {

        }
    }
}
