/*
 * Bill-data entry points with the same signatures as the other area operators, so callers can use
 * either one. Neither method reads its inputs.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using System.Collections.Generic;

namespace FileVerification.WPF.ViewModel.Areas.Sj.VmBuss
{
    /// <summary>
    /// Bill-data reader for the IxreRa area; both methods return empty results.
    /// </summary>
    public class BillFileOperator_IxreRa
    {
        /// <summary>
        /// Ignores the file path, replaces the caller's list reference with a new empty list, sets
        /// `detailInfo` to a default instance and reports success.
        /// </summary>
        public static bool GetTenderBillDataFromBillZbqd(string zbqdFilePath, ref List<CheckBillFileDataInfo> checkBillFxzbDataList,
            out BillFileZbqdDetailInfo detailInfo)
        {
            checkBillFxzbDataList = new List<CheckBillFileDataInfo>();
            detailInfo = new BillFileZbqdDetailInfo();
            return true;
        }

        /// <summary>
        /// Ignores `prjFile` and returns a new empty list on each call.
        /// </summary>
        public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(
            BidderFileInfo prjFile)
        {
            var checkDataList = new List<CheckBillFileDataInfo>();
            return checkDataList;
        }
    }
}
