/*
 * Static helpers that hand back fresh, empty bill-check data: both methods create new empty
 * collections and objects rather than filling ones the caller supplies.
 */
using System.Collections.Generic;

namespace FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss
{
    public class BillFileOperator_KcSj
    {
        public static bool GetTenderBillDataFromBillZbqd(string zbqdFilePath, ref List<Model.CheckBillFileDataInfo> checkBillFxzbDataList, out Model.BillFileZbqdDetailInfo detailInfo)
        {
            // The caller's list reference is replaced, not cleared, so any other reference to the
            // old list still sees its earlier contents.
            checkBillFxzbDataList = new List<Model.CheckBillFileDataInfo>();
            detailInfo = new Model.BillFileZbqdDetailInfo();

            return true;
        }

        public static List<Model.CheckBillFileDataInfo> PrepareCheckBillFileDataList(Model.BidderFileInfo prjFile)
        {
            return new List<Model.CheckBillFileDataInfo>();
        }
    }
}
