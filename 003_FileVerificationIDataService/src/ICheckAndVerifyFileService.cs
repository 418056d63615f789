/*
 * Builds lists of CheckAndVerifyFileInfo from a BidderFileInfo, in two variants with identical
 * signatures. Both take a ThreadSafeObservableCollection of ValidateInfo from
 * FileVerification.Common and an optional pdfPath that defaults to an empty string.
 */
using FileVerification.Common;
using FileVerification.Model;
using System.Collections.Generic;

namespace FileVerification.IDataService
{
    public interface ICheckAndVerifyFileService
    {
        List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo,
              ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "");

        /// <summary>
        /// 获取核对并上传投标文件的里表项目
        /// </summary>
        List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo,
            ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "");
    }
}
