/*
 * Builds the bidder project list by copying a source collection and merging in rows from the
 * current project's bidder clause table, then publishes the result to BidderMemberManager. Each
 * table row becomes a BiddersProjectInfo whose fields are found by key prefix, and a row whose
 * BidderName is already present replaces the existing entry. The four predicates at the end match
 * BiddersInfo rows against the selectedRowId field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using Caliburn.Micro;
using System.Xml.Linq;
using System.Dynamic;
using System.Windows.Input;

namespace FileVerification.WPF.Bid.ViewModel
{
    public partial class MembersBidViewModel : BaseViewModel
    {
        #region 投标文件操作

        #region 投标人操作

        private void LoadBiddersManageData(ThreadSafeObservableCollection<BiddersProjectInfo> lstSource)
        {
            // Remove and Add below act on this copy, so the caller's collection stays unchanged.
            ThreadSafeObservableCollection<BiddersProjectInfo> lstBiddersProjectInfo = new ThreadSafeObservableCollection<BiddersProjectInfo>();
            foreach (var item in lstSource)
            {
                lstBiddersProjectInfo.Add(item);
            }

            // Only the first table whose Id equals the Bidder clause type number as text and that
            // has at least one row is used; with none, the copy is published as is.
            ProjectTable mprojectTable = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Id == ((int)SystemConstant.ClauseType.Bidder).ToString() && x.TabRows != null && x.TabRows.Count > 0);
            if (mprojectTable != null)
            {
                foreach (ProjectSpecializedRowInfo rowInfo in mprojectTable.TabRows)
                {
                    //投标人区块内容
                    BiddersProjectInfo biddersProjectInfo = new BiddersProjectInfo();
                    // RowId is computed before any duplicate removal, so a list of 3 entries gives
                    // "4".
                    biddersProjectInfo.RowId = (lstBiddersProjectInfo.Count() + 1).ToString();
                    // Each field uses the first pair whose key starts with the given text, so keys
                    // may carry suffixes after that prefix.
                    biddersProjectInfo.BidderName = GetSpecializedValue(rowInfo.TabRows.FirstOrDefault(x => x.Key.StartsWith("投标人名称/联合体成员名称")).Value, 0);
                    biddersProjectInfo.CompletionDate = GetSpecializedValue(rowInfo.TabRows.FirstOrDefault(x => x.Key.StartsWith("竣工验收完成时间")).Value, 0);
                    biddersProjectInfo.ConstructionArea = GetSpecializedValue(rowInfo.TabRows.FirstOrDefault(x => x.Key.StartsWith("当前未完成工程建筑面积")).Value, 0);
                    biddersProjectInfo.ContractSum = GetSpecializedValue(rowInfo.TabRows.FirstOrDefault(x => x.Key.StartsWith("工程合同价")).Value, 0);
                    // bool.Parse accepts only "True" or "False" in any case, with optional
                    // surrounding whitespace; any other text throws FormatException.
                    biddersProjectInfo.IsSelected = bool.Parse(GetSpecializedValue(rowInfo.TabRows.FirstOrDefault(x => x.Key.StartsWith("是否被选中")).Value, 1));
                    biddersProjectInfo.FbPerson = GetSpecializedValue(rowInfo.TabRows.FirstOrDefault(x => x.Key.StartsWith("负责人")).Value, 0);
                    biddersProjectInfo.ProjectName = GetSpecializedValue(rowInfo.TabRows.FirstOrDefault(x => x.Key.StartsWith("工程名称")).Value, 0);
                    biddersProjectInfo.OrganizationCode = GetSpecializedValue(rowInfo.TabRows.FirstOrDefault(x => x.Key.StartsWith("社会统一信用代码")).Value, 0);
                    biddersProjectInfo.ProjectNum = GetSpecializedValue(rowInfo.TabRows.FirstOrDefault(x => x.Key.StartsWith("工程项目数量")).Value, 0);
                    biddersProjectInfo.ProjectScale = GetSpecializedValue(rowInfo.TabRows.FirstOrDefault(x => x.Key.StartsWith("工程规模")).Value, 0);
                    biddersProjectInfo.PrjManager = GetSpecializedValue(rowInfo.TabRows.FirstOrDefault(x => x.Key.StartsWith("项目经理")).Value, 0);
                    biddersProjectInfo.ContractDate = GetSpecializedValue(rowInfo.TabRows.FirstOrDefault(x => x.Key.StartsWith("合同签订日期")).Value, 0);

                    // Each existing entry needs a non-null BidderName, or Equals throws; a later
                    // table row with the same name also replaces an earlier one.
                    var rowItem = lstBiddersProjectInfo.FirstOrDefault(row => row.BidderName.Equals(biddersProjectInfo.BidderName));
                    if (rowItem != null)
                    {
                        lstBiddersProjectInfo.Remove(rowItem);
                    }

                    // Appending after removal moves a replaced bidder to the end of the list.
                    lstBiddersProjectInfo.Add(biddersProjectInfo);
                }
            }
            // The whole collection is swapped in rather than updated in place.
            BidderMemberManager.BiddersProjectInfoList = lstBiddersProjectInfo;
        }

        #endregion

        #endregion
        /// <summary>
        /// Predicate that matches on RowId equality with selectedRowId.
        /// </summary>
        bool SelectBidders(BiddersInfo a)
        {
            return a.RowId == selectedRowId;
        }
        /// <summary>
        /// Same RowId test as SelectBidders.
        /// </summary>
        bool ISourceSelectBidders(BiddersInfo a)
        {
            return a.RowId == selectedRowId;
        }
        bool RightSelectBidders(BiddersInfo a)
        {
            return a.RowId == selectedRowId;
        }

        bool BidderLeftSelectBidders(BiddersInfo a)
        {
            return a.RowId == selectedRowId;
        }
    }
}
