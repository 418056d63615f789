/*
 * Pairs a getter and a setter for PrimaryEvaluateInfo collections keyed by a projectId string.
 * Both use the same ThreadSafeObservableCollection type, so a fetched collection can be passed
 * straight back to the setter.
 */
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.IDataService
{
    /// <summary>
    /// 资格评审保存数据服务
    /// </summary>
    public interface IPrimaryEvaluateService
    {
        /// <summary>
        /// 获取资格审核
        /// </summary>
        ThreadSafeObservableCollection<PrimaryEvaluateInfo> GetPrimaryEvaluateInfoList(string projectId);


        void SetPrimaryEvaluateInfo(string projectId, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaluateInfo);
    }
}
