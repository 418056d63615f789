/*
 * Static helpers for Kc bill files. GetTenderBillDataFromBillZbqd sets the ref list and the out
 * detail to new empty objects and returns true, and PrepareCheckBillFileDataList returns a new
 * empty list.
 */
using System.Collections.Generic;
using System.Windows;
using FileVerification.Model;
using Newtonsoft.Json;

namespace FileVerification.WPF.ViewModel.Areas.Kc.VmBuss
{
	public class BillFileOperator_Kc
	{
		public static bool GetTenderBillDataFromBillZbqd(string zbqdFilePath, ref List<CheckBillFileDataInfo> checkBillFxzbDataList, out BillFileZbqdDetailInfo detailInfo)
		{
			checkBillFxzbDataList = new List<CheckBillFileDataInfo>();
			detailInfo = new BillFileZbqdDetailInfo();
			return true;
		}

		public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(BidderFileInfo prjFile)
		{
			return new List<CheckBillFileDataInfo>();
		}
	}
}
