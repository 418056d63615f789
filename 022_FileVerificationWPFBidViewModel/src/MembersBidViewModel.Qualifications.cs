/*
 * Handles the bidder qualification, honor and performance records kept in three lists on
 * BidderMemberManager, plus export of bidder data to an encrypted file. Each load method reads one
 * list from mebersBidElement. It then marks each item selected when its OrganizationCode appears
 * as a ZhuanyeId in the project table of the matching type. Add methods put one new blank object
 * into both the visible collection and the manager list. Delete methods remove items from the
 * manager list, renumber RowId from 1, then rebuild the visible collection for
 * selectedOrganizationCode.
 */
using Caliburn.Micro; //BindableCollection
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Business;
using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using System.Data.SqlClient;
using FileVerification.EnvironmentUtil;
using System.Windows.Forms;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// 投標人信息
    /// </summary>
    public partial class MembersBidViewModel : BaseViewModel
    {
        //导出数据
        public void ExportData()
        {
            // Export stops with a warning when there are no bidders, whether the list was never
            // created or is empty; no file dialog is shown in that case.
            if (null == BiddersInfoList || BiddersInfoList.Count == 0)
            {
                MessageBoxService.Warning(Resources.Resources.Warning_CanNotGenerate);  //暂无供应商信息，无法生成json数据！
                return;
            }
            // A false result from SaveData ends the method with no dialog. Only after it succeeds
            // is the file at configPath offered for encryption below.
            var result = SaveData(false);
            if (result)
            {
                // The filter's display text and pattern are separated by a pipe, so the dialog
                // shows a single entry listing only files with the ybiddersinfo extension.
                var filter = "上传投标信息用" + ".ybiddersinfo" + "|" + "*." + "ybiddersinfo" + "";
                var dlg = new SaveFileDialog
                {
                    Filter = filter
                };

                // Cancelling the dialog skips both the encryption and the success message.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The configuration file at configPath is encrypted straight into the
                    // chosen path. Only a return of -404 is treated as failure, and that case is
                    // logged without any message to the user.
                    if (FileEncryptTool.EncryptFile(configPath, dlg.FileName, "ENCRYPTION_KEY_PLACEHOLDER", true) == -404)
                    {
                        LogHelper.WriteLog("Export file encryption failed.");
                        return;
                    }
                    MessageBoxService.Info(Resources.Resources.Info_ExportSuccess); //导出成功
                }
            }
        }

        //刷新资质库
        public void LoadbiddersQuaInfoListData()
        {
            //读取配置文件中导出的资质库供应商信息
            BidderMemberManager.ReadXmlBiddersQualificationInfoTab(mebersBidElement, ((int)CurrentProjectInfo.TemplateFileType).ToString());

            if (null != CurrentProjectInfo)
            {
                // Selection is recomputed for every qualification from the project's Table_7
                // table. An item ends up selected exactly when some row there has a ZhuanyeId
                // equal to the item's OrganizationCode.
                if (CurrentProjectInfo.ProjectTableList.Any(x => x.TabType == (int)Enums.ProjectTableType.Table_7))
                {
                    // First cannot throw here because Any has just found a matching table. For
                    // example, with rows whose ZhuanyeId values are A and B, an item coded A is
                    // selected and one coded C is cleared.
                    var aaa = CurrentProjectInfo.ProjectTableList.First(x => x.TabType == (int)Enums.ProjectTableType.Table_7).TabRows.ToArray();
                    foreach (var item in BidderMemberManager.BiddersQualificationInfoList)
                    {
                        if (aaa.Any(c => c.ZhuanyeId == item.OrganizationCode))
                        {
                            item.IsSelected = true;
                        }
                        else
                        {
                            item.IsSelected = false;
                        }

                    }
                }
                else
                {
                    //资格数据库中没有存储专业表数据,全部设为不选中
                    foreach (var item in BidderMemberManager.BiddersQualificationInfoList)
                    {

                        // With no Table_7 table in the project, every item is cleared, so no
                        // earlier selection carries over from a previous load.
                        item.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// 隐藏全部资质
        /// </summary>
        /// <param name="QualificationList">资质集合</param>
        public void InitQuaState(ThreadSafeObservableCollection<BiddersQualificationListInfo> QualificationList)
        {
            // Only Visible is changed; the items stay in the collection and keep their IsSelected
            // values.
            foreach (var item in QualificationList)
            {
                item.Visible = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 删除资质
        /// </summary> 
        public void DeleteQualificationData()
        {
            // The check covers every qualification in the manager list, not only the rows shown
            // for the current organization, so a selected row of another organization also lets
            // the delete go ahead.
            if (!BidderMemberManager.BiddersQualificationInfoList.ToArray().Any(c => c.IsSelected == true))
            {
                MessageBoxService.Warning(Resources.Resources.Warning_PleaseSelectItemToDel);  //请选中要删除的行！
                return;
            }
            var result = MessageBoxService.YesNo(Resources.Resources.Info_ConfirmTemplateDelete);  //确定删除该行吗？
            if (result)
            {
                // Looping over a ToArray copy lets items be removed from the manager list inside
                // the loop without changing the collection being enumerated.
                foreach (var items in BidderMemberManager.BiddersQualificationInfoList.ToArray())
                {
                    if (items.IsSelected)
                    {
                        BidderMemberManager.BiddersQualificationInfoList.Remove(items);
                    }
                }
                // Removal leaves gaps in RowId. For example, deleting row 2 of rows 1, 2, 3 leaves
                // 1 and 3, which are renumbered to 1 and 2 before the visible list is rebuilt.
                SortQualificationList(); //序号重新排列
                FilterQua(); //筛选
            }
        }
        /// <summary>
        /// 删除单条资质
        /// </summary> 
        public void DeleteQualification(BiddersQualificationListInfo qualificationInfo)
        {
            var result = MessageBoxService.YesNo(Resources.Resources.Info_ConfirmTemplateDelete);  //确定删除该行吗？
            if (result)
            {
                // The row is found by RowId, which renumbering keeps equal to its 1-based
                // position. When no row has that RowId, nothing is removed and no renumbering or
                // filtering runs.
                var delInfo = BidderMemberManager.BiddersQualificationInfoList.FirstOrDefault(c => c.RowId == qualificationInfo.RowId);
                if (null != delInfo)
                {
                    BidderMemberManager.BiddersQualificationInfoList.Remove(delInfo);
                    SortQualificationList(); //序号重新排列
                    FilterQua(); //筛选
                }
            }
        }

        //全选供应商资格
        public void SelectedAllQualification()
        {
            foreach (var item in QualificationList)
            {
                // Each item in the visible collection takes the value of
                // IsSelectedAllQualification. Items of other organizations in the manager list
                // keep their state.
                if (IsSelectedAllQualification)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
        }
        /// <summary>
        /// 添加资质
        /// </summary>
        public void AddQualificationData()
        {
            // A bidder with a non-empty name must be selected. The full record is then found by
            // name in BiddersInfoList, and when several records share that name the first one is
            // used.
            if (!string.IsNullOrEmpty(SelectedBidderInfo?.BidderName))
            {
                var Biddersdata = BiddersInfoList.FirstOrDefault(c => c.BidderName == SelectedBidderInfo?.BidderName);
                if (!string.IsNullOrEmpty(Biddersdata.OrganizationCode) && !string.IsNullOrEmpty(Biddersdata.BidderName))
                {
                    // RowId continues the numbering from the manager list's count; with 4
                    // qualifications already held, the new row gets "5". The remaining fields
                    // start empty for the user to fill in.
                    var qualificationInfo = new BiddersQualificationListInfo()
                    {
                        RowId = (BidderMemberManager.BiddersQualificationInfoList.Count + 1).ToString(),
                        BidderName = Biddersdata.BidderName,
                        OrganizationCode = Biddersdata.OrganizationCode,
                        OrganizationDate = "",
                        QualificationLicense = "",
                        QualificationRank = "",
                    };
                    // The same object goes into both collections, so edits made through the
                    // visible row also change the manager list entry.
                    QualificationList.Add(qualificationInfo);
                    BidderMemberManager.BiddersQualificationInfoList.Add(qualificationInfo);
                }
                else
                {
                    // Reached when the matched bidder record lacks an organization code or a name.
                    MessageBoxService.Warning(Resources.Resources.Warning_SelectedBidders); //请先选择投标人信息！
                }
            }
            else
            {
                MessageBoxService.Warning(Resources.Resources.Warning_SelectedBiddersAnBidder); //请先选择信息展示公司和投标人信息！
            }
        }
        /// <summary>
        /// 排序
        /// </summary>
        public void SortQualificationList()
        {
            // Numbering follows the manager list's order and starts at 1, so afterwards each RowId
            // equals that item's position.
            var i = 1;
            foreach (var item in BidderMemberManager.BiddersQualificationInfoList)
            {
                item.RowId = i.ToString();
                i++;
            }
        }
        /// <summary>
        /// 筛选
        /// </summary>
        public void FilterQua()
        {
            // The visible collection is emptied and refilled from a snapshot of the manager list.
            // Only items whose OrganizationCode equals selectedOrganizationCode are kept, in
            // manager order; an organization with no items leaves it empty.
            QualificationList.Clear();
            foreach (var item in BidderMemberManager.BiddersQualificationInfoList.ToArray())
            {
                if (item.OrganizationCode == selectedOrganizationCode)
                {
                    QualificationList.Add(item);
                }
            }
        }
        //刷新荣誉库
        public void LoadbiddersHonorInfoListData()
        {
            //读取配置文件中导出的荣誉库供应商信息
            BidderMemberManager.ReadXmlBiddersHonorInfoTab(mebersBidElement, ((int)CurrentProjectInfo.TemplateFileType).ToString());

            if (null != CurrentProjectInfo)
            {
                // Same selection rule as for qualifications, applied to the honor list against the
                // Table_8 table. Every honor is either selected or cleared.
                if (CurrentProjectInfo.ProjectTableList.Any(x => x.TabType == (int)Enums.ProjectTableType.Table_8))
                {
                    // For example, rows with ZhuanyeId X mark every honor coded X as selected and
                    // clear all others.
                    var aaa = CurrentProjectInfo.ProjectTableList.First(x => x.TabType == (int)Enums.ProjectTableType.Table_8).TabRows.ToArray();
                    foreach (var item in BidderMemberManager.BiddersHonorInfoList)
                    {
                        if (aaa.Any(c => c.ZhuanyeId == item.OrganizationCode))
                        {
                            item.IsSelected = true;
                        }
                        else
                        {
                            item.IsSelected = false;
                        }

                    }
                }
                else
                {
                    //资格数据库中没有存储专业表数据,全部设为不选中
                    foreach (var item in BidderMemberManager.BiddersHonorInfoList)
                    {

                        // With no Table_8 table, every honor is cleared.
                        item.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// 隐藏全部荣誉
        /// </summary>
        /// <param name="HonorList">荣誉集合</param>
        public void InitHonState(ThreadSafeObservableCollection<BiddersHonorInfo> HonorList)
        {
            foreach (var item in HonorList)
            {
                // Only Visible is changed; the honors stay in the collection.
                item.Visible = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 删除荣誉
        /// </summary> 
        public void DeleteHonorData()
        {
            // As with qualifications, a selected honor of any organization in the manager list
            // lets the delete proceed.
            if (!BidderMemberManager.BiddersHonorInfoList.ToArray().Any(c => c.IsSelected == true))
            {
                MessageBoxService.Warning(Resources.Resources.Warning_PleaseSelectItemToDel);  //请选中要删除的行！
                return;
            }
            var result = MessageBoxService.YesNo(Resources.Resources.Info_ConfirmTemplateDelete);  //确定删除该行吗？
            if (result)
            {
                // The ToArray copy allows removal from the manager list while looping.
                foreach (var items in BidderMemberManager.BiddersHonorInfoList.ToArray())
                {
                    if (items.IsSelected)
                    {
                        BidderMemberManager.BiddersHonorInfoList.Remove(items);
                    }
                }
                // Renumbering closes the gaps left by removal before the visible honor list is
                // rebuilt.
                SortHonorList(); //序号重新排列
                FilterHon(); //筛选
            }
        }
        /// <summary>
        /// 删除单条荣誉
        /// </summary> 
        public void DeleteHonor(BiddersHonorInfo rowInfo)
        {
            var result = MessageBoxService.YesNo(Resources.Resources.Info_ConfirmTemplateDelete);  //确定删除该行吗？
            if (result)
            {
                // Matching by RowId relies on the 1-based numbering that SortHonorList keeps; no
                // match means nothing is removed or renumbered.
                var delInfo = BidderMemberManager.BiddersHonorInfoList.FirstOrDefault(c => c.RowId == rowInfo.RowId);
                if (null != delInfo)
                {
                    BidderMemberManager.BiddersHonorInfoList.Remove(delInfo);
                    SortHonorList(); //序号重新排列
                    FilterHon(); //筛选
                }
            }
        }

        //全选供应商荣誉
        public void SelectedAllHonor()
        {
            foreach (var item in HonorList)
            {
                // The visible honors take the value of IsSelectedAllHonor; honors of other
                // organizations keep their state.
                if (IsSelectedAllHonor)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
        }
        /// <summary>
        /// 添加荣誉
        /// </summary>
        public void AddHonorData()
        {
            if (!string.IsNullOrEmpty(SelectedBidderInfo?.BidderName))
            {
                // The first bidder record whose name equals the selected bidder's name supplies
                // the new row's name and organization code.
                var Biddersdata = BiddersInfoList.FirstOrDefault(c => c.BidderName == SelectedBidderInfo?.BidderName);
                if (!string.IsNullOrEmpty(Biddersdata.OrganizationCode) && !string.IsNullOrEmpty(Biddersdata.BidderName))
                {
                    var honorInfo = new BiddersHonorInfo()
                    {
                        RowId = (BidderMemberManager.BiddersHonorInfoList.Count + 1).ToString(),
                        BidderName = Biddersdata.BidderName,
                        OrganizationCode = Biddersdata.OrganizationCode,
                        HonorDate = "",
                        HonorDepartment = "",
                        HonorName = "",
                        HonorProject = "",
                    };
                    // One object is shared by both collections, so grid edits reach the manager
                    // list.
                    HonorList.Add(honorInfo);
                    BidderMemberManager.BiddersHonorInfoList.Add(honorInfo);
                }
                else
                {
                    MessageBoxService.Warning(Resources.Resources.Warning_SelectedBidders); //请先选择投标人信息！
                }
            }
            else
            {
                MessageBoxService.Warning(Resources.Resources.Warning_SelectedBiddersAnBidder); //请先选择信息展示公司和投标人信息！
            }
        }
        /// <summary>
        /// 排序
        /// </summary>
        public void SortHonorList()
        {
            var i = 1;
            // Honors are numbered 1..n in manager list order.
            foreach (var item in BidderMemberManager.BiddersHonorInfoList)
            {
                item.RowId = i.ToString();
                i++;
            }
        }
        /// <summary>
        /// 筛选
        /// </summary>
        public void FilterHon()
        {
            // Rebuilds the visible honors from a snapshot of the manager list, keeping those whose
            // OrganizationCode equals selectedOrganizationCode.
            HonorList.Clear();
            foreach (var item in BidderMemberManager.BiddersHonorInfoList.ToArray())
            {
                if (item.OrganizationCode == selectedOrganizationCode)
                {
                    HonorList.Add(item);
                }
            }
        }
        //刷新业绩库
        public void LoadbiddersPerformanceInfoListData()
        {
            //读取配置文件中导出的业绩库供应商信息
            BidderMemberManager.ReadXmlBiddersPerformanceInfoTab(mebersBidElement, ((int)CurrentProjectInfo.TemplateFileType).ToString());

            if (null != CurrentProjectInfo)
            {
                // Same selection rule, applied to the performance list against the Table_9 table.
                if (CurrentProjectInfo.ProjectTableList.Any(x => x.TabType == (int)Enums.ProjectTableType.Table_9))
                {
                    // For example, with Table_9 rows whose ZhuanyeId values are A and B,
                    // performance items coded A or B are selected and the rest cleared.
                    var aaa = CurrentProjectInfo.ProjectTableList.First(x => x.TabType == (int)Enums.ProjectTableType.Table_9).TabRows.ToArray();
                    foreach (var item in BidderMemberManager.BiddersPerformanceInfoList)
                    {
                        if (aaa.Any(c => c.ZhuanyeId == item.OrganizationCode))
                        {
                            item.IsSelected = true;
                        }
                        else
                        {
                            item.IsSelected = false;
                        }

                    }
                }
                else
                {
                    //资格数据库中没有存储专业表数据,全部设为不选中
                    foreach (var item in BidderMemberManager.BiddersPerformanceInfoList)
                    {

                        // With no Table_9 table, every performance item is cleared.
                        item.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// 隐藏全部业绩
        /// </summary>
        /// <param name="PerformanceList">业绩集合</param>
        public void InitPerState(ThreadSafeObservableCollection<BiddersPerformanceInfo> PerformanceList)
        {
            foreach (var item in PerformanceList)
            {
                // Only Visible is changed; items stay in the collection with their selection.
                item.Visible = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 删除业绩
        /// </summary> 
        public void DeletePerformanceData()
        {
            // The check spans every performance item in the manager list, not only the visible
            // ones.
            if (!BidderMemberManager.BiddersPerformanceInfoList.ToArray().Any(c => c.IsSelected == true))
            {
                MessageBoxService.Warning(Resources.Resources.Warning_PleaseSelectItemToDel);  //请选中要删除的行！
                return;
            }
            var result = MessageBoxService.YesNo(Resources.Resources.Info_ConfirmTemplateDelete);  //确定删除该行吗？
            if (result)
            {
                // The ToArray copy lets the loop remove items from the manager list while
                // iterating.
                foreach (var items in BidderMemberManager.BiddersPerformanceInfoList.ToArray())
                {
                    if (items.IsSelected)
                    {
                        BidderMemberManager.BiddersPerformanceInfoList.Remove(items);
                    }
                }
                // After removal the remaining items are renumbered from 1, and FilterPer runs
                // afterwards.
                SortPerformanceList(); //序号重新排列
                FilterPer(); //筛选
            }
        }
        /// <summary>
        /// 删除单条业绩
        /// </summary> 
        public void DeletePerformance(BiddersPerformanceInfo rowInfo)
        {
            var result = MessageBoxService.YesNo(Resources.Resources.Info_ConfirmTemplateDelete);  //确定删除该行吗？
            if (result)
            {
                // RowId matching depends on the numbering SortPerformanceList keeps; no match
                // means nothing is removed or renumbered.
                var delInfo = BidderMemberManager.BiddersPerformanceInfoList.FirstOrDefault(c => c.RowId == rowInfo.RowId);
                if (null != delInfo)
                {
                    BidderMemberManager.BiddersPerformanceInfoList.Remove(delInfo);
                    SortPerformanceList(); //序号重新排列
                    FilterPer(); //筛选
                }
            }
        }

        //全选供应商业绩
        public void SelectedAllPerformance()
        {
            foreach (var item in PerformanceList)
            {
                // Each visible performance item takes the value of IsSelectedAllPerformance.
                if (IsSelectedAllPerformance)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
        }
        /// <summary>
        /// 添加业绩
        /// </summary>
        public void AddPerformanceData()
        {
            if (!string.IsNullOrEmpty(SelectedBidderInfo?.BidderName))
            {
                // The first bidder record with the selected bidder's name supplies the new row's
                // name and organization code.
                var Biddersdata = BiddersInfoList.FirstOrDefault(c => c.BidderName == SelectedBidderInfo?.BidderName);
                if (!string.IsNullOrEmpty(Biddersdata.OrganizationCode) && !string.IsNullOrEmpty(Biddersdata.BidderName))
                {
                    // With 7 performance items already held, the new row gets RowId "8". Every
                    // other field starts as an empty string.
                    var performanceInfo = new BiddersPerformanceInfo()
                    {
                        RowId = (BidderMemberManager.BiddersPerformanceInfoList.Count + 1).ToString(),
                        BidderName = Biddersdata.BidderName,
                        OrganizationCode = Biddersdata.OrganizationCode,
                        CompletionDate = "",
                        ContractDate = "",
                        ContractSum = "",
                        PerformanceName = "",
                        PerformanceNum = "",
                        PerformanceScale = "",
                        PerformanceType = "",
                    };
                    // The same object is added to both collections, so edits in the grid reach the
                    // manager list entry.
                    PerformanceList.Add(performanceInfo);
                    BidderMemberManager.BiddersPerformanceInfoList.Add(performanceInfo);
                }
                else
                {
                    MessageBoxService.Warning(Resources.Resources.Warning_SelectedBidders); //请先选择投标人信息！
                }
            }
            else
            {
                MessageBoxService.Warning(Resources.Resources.Warning_SelectedBiddersAnBidder); //请先选择信息展示公司和投标人信息！
            }
        }
        /// <summary>
        /// 排序
        /// </summary>
        public void SortPerformanceList()
        {
            // Performance items are renumbered 1..n in manager list order, so each RowId matches
            // its position after deletions.
            var i = 1;
            foreach (var item in BidderMemberManager.BiddersPerformanceInfoList)
            {
                item.RowId = i.ToString();
                i++;
            }
        }
    }

}
