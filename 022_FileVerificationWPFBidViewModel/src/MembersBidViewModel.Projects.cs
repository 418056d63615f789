/*
 * Manages the project-list part of a bidder-members view model. The master records live in
 * BidderMemberManager.BiddersProjectInfoList, and ProjectList is a view rebuilt from it holding
 * only the entries whose OrganizationCode equals selectedOrganizationCode; PerformanceList is
 * built the same way. Add, delete and select-all act through that view, but additions and removals
 * go to the master list, after which SortProjectList renumbers RowId from 1 and FilterProject
 * rebuilds the view. UpdateBidderInfoToXml loads the configuration and every table, merges the
 * bidders from the project's basic-info table into BiddersInfoList, and writes it all back to
 * ConfigData.xml. Confirm and Cancel close the view with a true or false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System.Xml.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using FileVerification.Business.DataManager;

namespace FileVerification.WPF.Bid.ViewModel
{
    public partial class MembersBidViewModel : BaseViewModel
    {
        /// <summary>
        /// BiddersInfoList
        /// </summary>
        public ThreadSafeObservableCollection<BiddersInfo> BiddersInfoList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return biddersInfoList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The static Equals returns early when the same collection (or one Equals treats
                // as equal) is assigned again, so only a different instance raises the
                // notification; the same pattern holds for the other list properties.
                if (Equals(biddersInfoList, value)) return;
                biddersInfoList = value;
                OnPropertyChanged("BiddersInfoList");
            }
        }

        /// <summary>
        /// QualificationList
        /// </summary>
        public ThreadSafeObservableCollection<BiddersQualificationListInfo> QualificationList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return qualificationList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(qualificationList, value)) return;
                qualificationList = value;
                OnPropertyChanged("QualificationList");
            }
        }

        /// <summary>
        /// HonorList
        /// </summary>
        public ThreadSafeObservableCollection<BiddersHonorInfo> HonorList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return honorList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(honorList, value)) return;
                honorList = value;
                OnPropertyChanged("HonorList");
            }
        }

        /// <summary>
        /// PerformanceList
        /// </summary>
        public ThreadSafeObservableCollection<BiddersPerformanceInfo> PerformanceList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return performanceList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(performanceList, value)) return;
                performanceList = value;
                OnPropertyChanged("PerformanceList");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FilterPer()
        {
            // Rebuilds the filtered performance view from an array copy of the master list. The
            // items added are the master objects themselves, so edits made through the view change
            // the master records too.
            PerformanceList.Clear();
            var list = BidderMemberManager.BiddersPerformanceInfoList.ToArray();
            foreach (var item in list)
            {
                // String == compares ordinally, so codes differing only in case or spacing do not
                // match; a null selectedOrganizationCode matches only items whose code is also
                // null.
                if (item.OrganizationCode == selectedOrganizationCode)
                {
                    PerformanceList.Add(item);
                }
            }
        }

        /// <summary>
        /// ProjectList
        /// </summary>
        public ThreadSafeObservableCollection<BiddersProjectInfo> ProjectList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return projectList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (Equals(projectList, value)) return;
                projectList = value;
                OnPropertyChanged("ProjectList");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadbiddersProjectInfoListData()
        {
            // The template file type is passed as its numeric enum value in text, so a member with
            // value 2 is sent as "2".
            BidderMemberManager.ReadXmlBiddersProjectInfoTab(mebersBidElement, ((int)this.CurrentProjectInfo.TemplateFileType).ToString());
            if (this.CurrentProjectInfo == null)
            {
                return;
            }
            // Restores the check marks from the project's saved "projectinfolist" tab: a master
            // item is selected only when some saved row's SpRowId equals its RowId. Without that
            // tab, every item is cleared.
            if (this.CurrentProjectInfo.ProjectTableList.Any(tab => tab.TabName == "projectinfolist"))
            {
                var sheetSp = this.CurrentProjectInfo.ProjectTableList.First(tab => tab.TabName == "projectinfolist").TabRows.ToArray();
                var list = BidderMemberManager.BiddersProjectInfoList;
                foreach (var item in list)
                {
                    if (sheetSp.Any(s => s.SpRowId == item.RowId))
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
                var list = BidderMemberManager.BiddersProjectInfoList;
                foreach (var item in list)
                {
                    item.IsSelected = false;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitPerState(ThreadSafeObservableCollection<BiddersProjectInfo> projectList)
        {
            // Hides every row of the given collection by setting Visible to Collapsed; it does not
            // touch IsSelected or the master list.
            foreach (var item in projectList)
            {
                item.Visible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// These select-all flags only store the header check-box state and raise change
        /// notifications. For projects, SelectedAllProject is what copies the flag onto the rows.
        /// </summary>
        public bool IsSelectedAllBidders
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return bbb;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (bbb == value) return;
                bbb = value;
                OnPropertyChanged("IsSelectedAllBidders");
            }
        }

        public bool IsSelectedAllQualification
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isSelectedQualificationAll;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (isSelectedQualificationAll == value) return;
                isSelectedQualificationAll = value;
                OnPropertyChanged("IsSelectedAllQualification");
            }
        }

        public bool IsSelectedAllHonor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isSelectedHonorAll;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (isSelectedHonorAll == value) return;
                isSelectedHonorAll = value;
                OnPropertyChanged("IsSelectedAllHonor");
            }
        }

        public bool IsSelectedAllPerformance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isSelectedPerformancellAll;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (isSelectedPerformancellAll == value) return;
                isSelectedPerformancellAll = value;
                OnPropertyChanged("IsSelectedAllPerformance");
            }
        }

        public bool IsSelectedAllProject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isSelectedProjectAll;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (isSelectedProjectAll == value) return;
                isSelectedProjectAll = value;
                OnPropertyChanged("IsSelectedAllProject");
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteProjectData()
        {
            // The selection is checked against the filtered ProjectList only. Projects of other
            // companies that are still selected are not counted and are kept.
            var biddersInfoArr = ProjectList.ToArray();
            // Nothing happens unless at least one visible row is checked; the user then has to
            // confirm before anything is removed.
            if (!biddersInfoArr.Any(p => p.IsSelected))
            {
                MessageBoxService.Warning("请选择至少一条在建工程，进行删除！");
                return;
            }
            if (!MessageBoxService.YesNo("确认要删除？"))
            {
                return;
            }

            // Removal goes to the master list only. The view is left as it is until FilterProject
            // rebuilds it below.
            var deleteSelected = ProjectList.ToArray();
            foreach (var item in deleteSelected)
            {
                if (item.IsSelected == true)
                {
                    BidderMemberManager.BiddersProjectInfoList.Remove(item);
                }
            }
            // Renumbering runs before refiltering so the rebuilt view shows the compacted RowIds.
            SortProjectList();

            this.FilterProject();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteProject(BiddersProjectInfo rowInfo)
        {
            if (!MessageBoxService.YesNo("确认要删除？"))
            {
                return;
            }
            // Matches on both RowId and OrganizationCode. If no master entry matches, nothing is
            // removed and the view is not rebuilt.
            var projectInfo = BidderMemberManager.BiddersProjectInfoList.FirstOrDefault(p => p.RowId == rowInfo.RowId && p.OrganizationCode == rowInfo.OrganizationCode);
            if (projectInfo != null)
            {
                BidderMemberManager.BiddersProjectInfoList.Remove(projectInfo);
                SortProjectList();
                FilterProject();
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectedAllProject()
        {
            // Applies the current IsSelectedAllProject value to every row in the filtered view;
            // rows of other companies in the master list keep their state.
            foreach (var item in ProjectList)
            {
                if (IsSelectedAllProject == true)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddProjectData()
        {
            // A new row needs a chosen company, and that company must appear in BiddersInfoList
            // with both a code and a name; otherwise a warning is shown and nothing is added.
            if (!string.IsNullOrEmpty(selectedOrganizationCode))
            {
                BiddersInfo projectCenter = BiddersInfoList.FirstOrDefault(p => p.OrganizationCode == selectedOrganizationCode);
                if (projectCenter != null && !string.IsNullOrEmpty(projectCenter.OrganizationCode) && !string.IsNullOrEmpty(projectCenter.BidderName))
                {
                    BiddersProjectInfo projectInfo = new BiddersProjectInfo();
                    // The new RowId is the master count plus one: with three master entries
                    // numbered 1 to 3, the new row gets "4". This follows the last id only while
                    // the ids run 1..n, which SortProjectList restores after each delete.
                    projectInfo.RowId = (BidderMemberManager.BiddersProjectInfoList.Count() + 1).ToString();
                    projectInfo.BidderName = projectCenter.BidderName;
                    projectInfo.OrganizationCode = projectCenter.OrganizationCode;
                    projectInfo.CompletionDate = "";
                    projectInfo.ContractDate = "";
                    projectInfo.ContractSum = "";
                    projectInfo.ProjectName = "";
                    projectInfo.ProjectNum = "";
                    projectInfo.ProjectScale = "";
                    // The object is added to both the view and the master list, so no refilter is
                    // needed; every text field starts empty.
                    ProjectList.Add(projectInfo);
                    BidderMemberManager.BiddersProjectInfoList.Add(projectInfo);
                }
                else
                {
                    MessageBoxService.Warning("未找到获奖的项目中心！");
                    return;
                }
            }
            else
            {
                MessageBoxService.Warning("请选择获奖项目中心!");
                return;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SortProjectList()
        {
            // Renumbers the master list in its current order. After deleting entry 2 from ids 1,
            // 2, 3, 4, the remaining rows 1, 3, 4 become 1, 2, 3.
            int projectId = 1;
            foreach (var p in BidderMemberManager.BiddersProjectInfoList)
            {
                p.RowId = projectId.ToString();
                projectId++;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FilterProject()
        {
            // Same rebuild as FilterPer, applied to projects: the view is cleared and refilled
            // with master objects of the selected company.
            ProjectList.Clear();
            var list = BidderMemberManager.BiddersProjectInfoList.ToArray();
            foreach (var item in list)
            {
                if (item.OrganizationCode == selectedOrganizationCode)
                {
                    ProjectList.Add(item);
                }
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Confirm()
        {
            // The view closes with a true result only when SaveData reports success; on failure it
            // stays open.
            if (SaveData(true))
            {
                this.TryCloseAsync(true);
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel()
        {
            // Closes with a false result without saving.
            this.TryCloseAsync(false);
        }

        /// <summary>
        /// 更新四库一平台数据到Xml
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateBidderInfoToXml()
        {
            string bidderMemberInfo = string.Empty;
            // The name of the bidder basic-info table is taken from the project's BidderMemberInfo
            // attribute when a config element exists; a missing or empty attribute falls back to
            // the default table name.
            if (this.CurrentProjectInfo.XElementConfig != null)
            {
                bidderMemberInfo = XmlHelper.GetXmlAttributeValue(this.CurrentProjectInfo.XElementConfig, "BidderMemberInfo");
            }
            if (string.IsNullOrEmpty(bidderMemberInfo))
            {
                bidderMemberInfo = "投标人企业基本信息";
            }
            // ConfigData.xml is read from the application base directory into BidderMemberConfig,
            // and the same path is the target of the final write below.
            string oldPath = AppDomain.CurrentDomain.BaseDirectory + @"\ConfigData.xml";
            this.CurrentProjectInfo.BidderMemberConfig = XElement.Load(oldPath);

            //加载标准表格配置数据
            LoadbiddersInfoListData();
            LoadbiddersQuaInfoListData();
            LoadbiddersHonorInfoListData();
            LoadbiddersPerformanceInfoListData();
            LoadbiddersProjectInfoListData();

            // Runs after the five table loads and replaces BiddersInfoList with the merged
            // collection returned by InitbiddersData; being a new instance, it always raises the
            // change notification.
            this.BiddersInfoList = InitbiddersData(this.BiddersInfoList);

            // The qualification, honor, performance and project steps each work on the master
            // lists held by BidderMemberManager, not on the filtered views.
            GetTheJobInfos(BidderMemberManager.BiddersQualificationInfoList);

            GetBiddersHonorInfo(BidderMemberManager.BiddersHonorInfoList);

            GetBiddersPerformanceInfo(BidderMemberManager.BiddersPerformanceInfoList);

            // The final write takes the merged bidders and all master lists, together with the
            // table name chosen above, and saves them to ConfigData.xml.
            LoadBiddersManageData(BidderMemberManager.BiddersProjectInfoList);
            //更新四库一平台数据到Xml
            BidderMemberManager.SetMembersBidToXml(oldPath, this.BiddersInfoList, BidderMemberManager.BiddersQualificationInfoList, BidderMemberManager.BiddersHonorInfoList,
                BidderMemberManager.BiddersPerformanceInfoList, BidderMemberManager.BiddersProjectInfoList, BidderMemberManager.BiddersInfoTableList, bidderMemberInfo);

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private ThreadSafeObservableCollection<BiddersInfo> InitbiddersData(ThreadSafeObservableCollection<BiddersInfo> biddersInfoList)
        {
            // Works on a copy, so the caller's collection is not modified; the result replaces it
            // only through the property setter.
            ThreadSafeObservableCollection<BiddersInfo> temp = new ThreadSafeObservableCollection<BiddersInfo>();
            foreach (var item in biddersInfoList)
            {
                temp.Add(item);
            }
            //获取数据
            var specialSheets = this.CurrentProjectInfo.ProjectTableList.FirstOrDefault(p => p.TabName == "投标人企业基本信息");
            // Only the table named "投标人企业基本信息" is merged; if the project has no such table, the
            // copy is returned unchanged.
            if (specialSheets != null)
            {
                foreach (var item in specialSheets.TabRows)
                {
                    BiddersInfo bidderInfo = new BiddersInfo();
                    // The RowId is taken before any replacement. With three bidders, a row
                    // matching bidder 2's code gets "4"; after the old entry is removed and the
                    // new one appended, the ids read 1, 3, 4.
                    bidderInfo.RowId = (temp.Count()+1).ToString();
                    bidderInfo.BidderAddress = item.TabRows.FirstOrDefault(r => r.Key == "投标人地址").Value.Content;
                    bidderInfo.BidderName = item.TabRows.FirstOrDefault(r => r.Key == "投标人名称").Value.Content;
                    bidderInfo.BidderShortName = item.TabRows.FirstOrDefault(r => r.Key == "投标人简称").Value.Content;
                    bidderInfo.IDCardNum = item.TabRows.FirstOrDefault(r => r.Key == "法人身份证号码").Value.Content;
                    // Both flags are read with Boolean.Parse from ContentValue, so the text must
                    // be "True" or "False" (case-insensitive) or a FormatException is thrown. Each
                    // looked-up key is expected to be present in the row.
                    bidderInfo.IsLeadUnit = Boolean.Parse(item.TabRows.FirstOrDefault(r => r.Key == "是否联合体主办单位").Value.ContentValue);
                    bidderInfo.IsSelected = Boolean.Parse(item.TabRows.FirstOrDefault(r => r.Key == "使用该投标人的数据").Value.ContentValue);
                    bidderInfo.LegalIDCardType = item.TabRows.FirstOrDefault(r => r.Key == "法人证件类型").Value.Content;
                    bidderInfo.LegalPerson = item.TabRows.FirstOrDefault(r => r.Key == "法人姓名").Value.Content;
                    bidderInfo.OrganizationCode = item.TabRows.FirstOrDefault(r => r.Key == "企业唯一性编号").Value.Content;
                    bidderInfo.IsZxqy = item.TabRows.FirstOrDefault(r => r.Key == "是否专项企业").Value.Content;

                    // OrganizationCode is the merge key: an existing bidder with the same code is
                    // removed, and the table's version is appended at the end instead of taking
                    // its place.
                    var jointBidder = temp.FirstOrDefault(p => p.OrganizationCode == bidderInfo.OrganizationCode);
                    if (jointBidder != null)
                    {
                        temp.Remove(jointBidder);
                    }
                    temp.Add(bidderInfo);
                }
            }
            // The result keeps the caller's bidders in their original order, followed by the rows
            // from the table in table order.
            return temp;
        }
    }
}
