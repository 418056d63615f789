/*
 * Lets a user maintain the bidder members of a bid: company rows plus the qualification, honor,
 * performance and project records tied to each company, all kept in an XML config file under the
 * application's bid folder. Init loads that XML into BidderMemberManager, builds the view lists,
 * and selects a lead bidder, whose organization code then filters the child grids. Edits stay in
 * memory until SaveData validates the selection and lead unit and writes everything back, or until
 * ImportData merges an external file into the config and reloads every list. AffirmData then
 * copies the saved config into the current project's folder.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.ViewModel
{
  public partial class MembersBidViewModel:BaseViewModel
    {
        private const string DecryptionKey = "DECRYPTION_KEY_PLACEHOLDER";
        /// <summary>
        /// Row id of the bidder whose child records are shown; DeleteData and DeleteBidder blank it
        /// when that row is removed.
        /// </summary>
        private string selectedRowId;
        private string configPath;
        private string membersBidPath;
        private string biddersBidEtuPath;
        /// <summary>
        /// Parsed config XML. It is read by every Load… method and reloaded from configPath after
        /// an import, so it must be refreshed whenever the file is rewritten.
        /// </summary>
        private XElement mebersBidElement;
        private List<string> idTypeList;
        private List<string> yesOrNoTypeList;
        private ThreadSafeObservableCollection<BiddersInfo> biddersInfoList;
        private ThreadSafeObservableCollection<BiddersQualificationListInfo> qualificationList;
        private ThreadSafeObservableCollection<BiddersHonorInfo> honorList;
        private ThreadSafeObservableCollection<BiddersPerformanceInfo> performanceList;
        private ThreadSafeObservableCollection<BiddersProjectInfo> projectList;

        /// <summary>
        /// Each setter here skips equal values so bound views are not notified of a change that did
        /// not happen.
        /// </summary>
        public List<string> IdTypeList
        {
            get { return idTypeList; }
            set
            {
                if (Equals(idTypeList, value)) return;
                idTypeList = value;
                this.OnPropertyChanged(s => s.IdTypeList);
            }
        }
        public List<string> YesOrNoTypeList
        {
            get { return yesOrNoTypeList; }
            set
            {
                if (Equals(yesOrNoTypeList, value)) return;
                yesOrNoTypeList = value;
                this.OnPropertyChanged(s => s.YesOrNoTypeList);
            }
        }
        private BiddersInfo selectedBidderInfo;
        public BiddersInfo SelectedBidderInfo
        {
            get { return selectedBidderInfo; }
            set
            {
                if (Equals(selectedBidderInfo, value)) return;
                selectedBidderInfo = value;
                this.OnPropertyChanged(s => s.SelectedBidderInfo);
            }
        }
        bool isSelectedQualificationAll;
        bool isSelectedHonorAll;
        bool isSelectedPerformancellAll;
        bool isSelectedProjectAll;

        /// <summary>
        /// The Yes/No list starts with an empty entry so a row can show no choice. IdTypeList is
        /// filled with one string per IdType enum value, and these strings are what the ID type
        /// column offers.
        /// </summary>
        public MembersBidViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(windowManager, messageBoxService)
        {
          
            yesOrNoTypeList = new List<string> { "", "是", "否" };
            biddersInfoList = new ThreadSafeObservableCollection<BiddersInfo>();
            qualificationList = new ThreadSafeObservableCollection<BiddersQualificationListInfo>();
            honorList = new ThreadSafeObservableCollection<BiddersHonorInfo>();
            performanceList = new ThreadSafeObservableCollection<BiddersPerformanceInfo>();
            projectList = new ThreadSafeObservableCollection<BiddersProjectInfo>();
            IdTypeList = new List<string>();
            var list = Enum.GetValues(typeof(IdType));
            foreach (var item in list)
            {
                IdTypeList.Add(item.ToString());
            }

        }
        /// <summary>
        /// Must run before any other member is used, because it sets the file paths and loads the
        /// config that every later call reads and writes.
        /// </summary>
        public void Init()
        {
            configPath = AppDomain.CurrentDomain.BaseDirectory + @"bid\config.xml";
            membersBidPath = AppDomain.CurrentDomain.BaseDirectory + @"bid\config.xml";
            // Import staging file. Plain .xml imports read the chosen file directly, and other
            // imports decrypt into this path.
            biddersBidEtuPath = AppDomain.CurrentDomain.BaseDirectory + @"temp\biddersBidTemp.xml";
            IsSelectedAllBidders = false;
            if (!File.Exists(configPath))
            {
                File.Copy(membersBidPath, configPath,true);
            }
            // The temp folder is created before anything is copied into it, because File.Copy does
            // not create missing directories.
            if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + @"temp\"))
            {
                Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + @"temp\");
            }
            if (!File.Exists(biddersBidEtuPath))
            {
                File.Copy(membersBidPath, biddersBidEtuPath, true);
            }
       
            // Loads the XML, shares it with the project info, and then fills the bidder list and
            // the four child lists from it.
            mebersBidElement = XElement.Load(configPath);
            this.CurrentProjectInfo.BidderMemberConfig = mebersBidElement;
            LoadbiddersInfoListData();
            LoadbiddersQuaInfoListData();
            LoadbiddersHonorInfoListData();
            LoadbiddersPerformanceInfoListData();
            LoadbiddersProjectInfoListData();
            // Selection prefers the lead unit and falls back to the first row. BidderSelect is
            // called explicitly so the child grids are filtered for that bidder at start-up.
            if (BiddersInfoList.Count > 0)
            {
                var bidderInfo = BiddersInfoList.FirstOrDefault(p => p.IsLeadUnit);
                if (bidderInfo != null)
                {
                    SelectedBidderInfo = bidderInfo;
                }
                else
                {
                    SelectedBidderInfo = BiddersInfoList[0];
                }
                BidderSelect(SelectedBidderInfo);
            }
        }
        /// <summary>
        /// Rebuilds the bidder list from the loaded XML for the project's template type. It then
        /// ticks each bidder whose organization code appears in column 7 of any row of the project
        /// table with Fid "sec91". If that table is absent, every bidder is unticked.
        /// </summary>
        public void LoadbiddersInfoListData()
        {
            BidderMemberManager.GetBiddersInfoTableList();
            BidderMemberManager.ReadXmlBiddersInfoTab(mebersBidElement, ((int)this.CurrentProjectInfo.TemplateFileType).ToString());
            BiddersInfoList = BidderMemberManager.BiddersInfoList;

            if (this.CurrentProjectInfo != null)
            {
                var wf1s = this.CurrentProjectInfo.ProjectTableList;
                if (wf1s.Any(p => p.Fid == "sec91"))
                {
                    var sec95 = wf1s.First(p => p.Fid == "sec91");
                    var tabRows = sec95.TabRows.ToArray();
                    foreach (var item in BiddersInfoList)
                    {
                        if (tabRows.Any(p => p.Column07 == item.OrganizationCode))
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
                    foreach (var item in BiddersInfoList)
                    {
                        item.IsSelected = false;
                    }
                }
            }
        }
        /// <summary>
        /// Removes every ticked bidder after confirmation, or warns when none is ticked. If the
        /// bidder whose children are shown is among them, selectedRowId is cleared so it does not
        /// point at a deleted row.
        /// </summary>
        public void DeleteData()
        {
            if (BiddersInfoList.Any(p => p.IsSelected))
            {
                if (this.MessageBoxService.YesNo("确定要删除选中的数据吗？"))
                {
                    List<string> listId = new List<string>();
                    foreach (var item in BiddersInfoList)
                    {
                        if (item.IsSelected)
                            listId.Add(item.RowId);
                    }
                    if (listId.Contains(selectedRowId))
                    {
                        selectedRowId = string.Empty;
                    }
                    DelData(listId);
                }
            }
            else
            {
                this.MessageBoxService.Warning("请选中要删除的数据！");
            }
        }
        /// <summary>
        /// Deletes a single bidder after confirmation. The shown selection is always cleared,
        /// whichever row is deleted.
        /// </summary>
        public void DeleteBidder(BiddersInfo biddersInfo)
        {
            if (this.MessageBoxService.YesNo("确定要删除选中的数据吗？"))
            {
                selectedRowId = string.Empty;
                DelData(new List<string> { biddersInfo.RowId });
            }

        }
        /// <summary>
        /// Appends a blank bidder whose RowId continues the count, so a list of 3 rows gets row
        /// "4". The text fields are set to empty strings rather than left null.
        /// </summary>
        public void AddData()
        {
            var info = new BiddersInfo();
            info.RowId = (BiddersInfoList.Count + 1).ToString();
            info.BidderName = string.Empty;
            info.OrganizationCode = string.Empty;
            info.BidderShortName = string.Empty;
            info.BidderAddress = string.Empty;
            info.LegalPerson = string.Empty;
            info.LegalIDCardType = string.Empty;
            info.IDCardNum = string.Empty;
            info.IsZxqy = string.Empty;
            BiddersInfoList.Add(info);
        }
        /// <summary>
        /// When mark is true, it enforces the selection rules before writing: unticked rows lose
        /// lead status, several ticked rows need a consortium-accepting project, a single ticked
        /// row becomes the lead automatically, and exactly one lead is required. Any rule failure
        /// returns false without writing. Otherwise the config is always written, even with an
        /// empty list or mark false.
        /// </summary>
        public bool SaveData(bool mark = true)
        {
            if (BiddersInfoList != null && BiddersInfoList.Count>0)
            {
                if (mark)
                {
                    foreach (var item in BiddersInfoList)
                    {
                        if (!item.IsSelected)
                        {
                            item.IsLeadUnit = false;
                        }

                    }
                    // A deferred query, so each Count() and loop below re-reads the current
                    // IsSelected and IsLeadUnit flags.
                    var selectedBidders = BiddersInfoList.Where(p => p.IsSelected);
                    if ((selectedBidders.Count() > 1) && (this.CurrentProjectInfo != null) && !this.CurrentProjectInfo.IsAcceptConsortium)
                    {
                        this.MessageBoxService.Warning("标段不允许联合体投标！");
                        return false;
                    }
                    if (selectedBidders.Count() == 1)
                    {
                        foreach (var item in selectedBidders)
                        {
                            item.IsLeadUnit = true;
                        }
                    }
                    // Counts leads among ticked rows only. Leads on unticked rows were already
                    // cleared above.
                    int nu = 0;
                    foreach (var item in selectedBidders)
                    {
                        if (item.IsLeadUnit)
                        {
                            nu++;
                        }
                    }
                    if (selectedBidders.Count() > 0 && nu == 0)
                    {

                        this.MessageBoxService.Warning("请选择主办方！");
                        return false;
                    }
                    if (nu > 1)
                    {
                        this.MessageBoxService.Warning("只能选择一个主办方！");
                        return false;
                    }
                    // The lead bidder is moved to the top and all RowIds are renumbered. For
                    // example, with rows A, B, C and C the lead, the order becomes C, A, B with
                    // ids "1", "2", "3".
                    var leadUnit = BiddersInfoList.FirstOrDefault(p => p.IsLeadUnit);
                    if (leadUnit != null)
                    {
                        BiddersInfoList.Remove(leadUnit);
                        BiddersInfoList.Insert(0, leadUnit);
                    }
                    int index = 1;
                    foreach (var item in BiddersInfoList)
                    {
                        item.RowId = index.ToString();
                        index++;
                    }
                }
            }        
            // All five lists and the table list are written into the working config for the
            // project's template type. The child lists come straight from BidderMemberManager, not
            // from the filtered view lists.
            BidderMemberManager.SetMembersBidToXml(configPath, BiddersInfoList, BidderMemberManager.BiddersQualificationInfoList, BidderMemberManager.BiddersHonorInfoList, BidderMemberManager.BiddersPerformanceInfoList, BidderMemberManager.BiddersProjectInfoList, BidderMemberManager.BiddersInfoTableList, ((int)this.CurrentProjectInfo.TemplateFileType).ToString());
            return true;
        }
        /// <summary>
        /// Copies the working config into the current project's bid\config.xml via
        /// BidderMemberManager. It returns true with no check of its own.
        /// </summary>
        public bool AffirmData()
        {
            var mebersBidPath = this.CurrentProjectInfo.BaseDir + "\\bid\\config.xml";
            BidderMemberManager.SetAffirmMembersBidToXml(configPath, mebersBidPath, ((int)this.CurrentProjectInfo.TemplateFileType).ToString());
            return true;
        }
        bool bbb;
        /// <summary>
        /// Sets every bidder's tick to the current IsSelectedAllBidders value, so the same call
        /// both selects all and clears all.
        /// </summary>
        public void SelectedAllBidders()
        {
        
            foreach (BiddersInfo item in BiddersInfoList)
            {

                if (IsSelectedAllBidders)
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
        /// Removes each listed bidder and, when it has an organization code, all qualification,
        /// honor, performance and project records whose BidderName equals that code, renumbering
        /// each affected child list. Bidder RowIds are renumbered only after the loop, so the ids
        /// passed in still match the rows while deletion runs. The shown child grids are refiltered
        /// at the end.
        /// </summary>
        public void DelData(List<string> rowId)
        {
            foreach (var item1 in rowId)
            {
                var rid = item1;
                if (BiddersInfoList.Count > 0)
                {
                    var bider = BiddersInfoList.FirstOrDefault(p => p.RowId == rid);
                    if (bider != null)
                    {
                        BiddersInfoList.Remove(bider);
                        if (!string.IsNullOrEmpty(bider.OrganizationCode))
                        {
                            // The ToList snapshot lets matching records be removed from the
                            // manager's list while iterating.
                            var whereQua = BidderMemberManager.BiddersQualificationInfoList.Where(p => p.BidderName == bider.OrganizationCode).ToList();
                            if (whereQua.Count > 0)
                            {
                                foreach (var wherequa in whereQua.ToArray())
                                {
                                    BidderMemberManager.BiddersQualificationInfoList.Remove(wherequa);
                                }
                                SortQualificationList();
                            }
                            var whereHon = BidderMemberManager.BiddersHonorInfoList.Where(p => p.BidderName == bider.OrganizationCode).ToList();
                            if (whereHon.Count > 0)
                            {
                                foreach (var wherehon in whereHon.ToArray())
                                {
                                    BidderMemberManager.BiddersHonorInfoList.Remove(wherehon);
                                }
                                SortHonorList();
                            }
                            var wherePer = BidderMemberManager.BiddersPerformanceInfoList.Where(p => p.BidderName == bider.OrganizationCode).ToList();
                            if (wherePer.Count > 0)
                            {
                                foreach (var wherePermance in wherePer.ToArray())
                                {
                                    BidderMemberManager.BiddersPerformanceInfoList.Remove(wherePermance);
                                }
                                SortPerformanceList();
                            }
                            var whereProject = BidderMemberManager.BiddersProjectInfoList.Where(p => p.BidderName == bider.OrganizationCode).ToList();
                            if (whereProject.Count > 0)
                            {
                                foreach (var whereProj in whereProject.ToArray())
                                {
                                    BidderMemberManager.BiddersProjectInfoList.Remove(whereProj);
                                }
                                SortProjectList();
                            }
                        }
                    }
                }
            }
            SortBiddersList();
            FilterQua();
            FilterHon();
            FilterPer();
            FilterProject();
        }
        /// <summary>
        /// Records the chosen bidder's row id and organization code. A null bidder clears both.
        /// With a code, each child grid is refiltered, but only for manager lists that have
        /// entries. Without a code, all four shown lists are emptied.
        /// </summary>
        public void BidderSelect(BiddersInfo bidderInfo)
        {
            if (bidderInfo != null)
            {
                selectedRowId = bidderInfo.RowId;
                selectedOrganizationCode = bidderInfo.OrganizationCode;
            }
            else
            {
                selectedRowId = string.Empty;
                selectedOrganizationCode = string.Empty;
            }          
            if (!string.IsNullOrEmpty(selectedOrganizationCode))
            {             
                if (BidderMemberManager.BiddersQualificationInfoList.Count > 0)
                {
                   FilterQua();

                }
                if (BidderMemberManager.BiddersHonorInfoList.Count > 0)
                {
                    FilterHon();
                }
                //业绩
                if (BidderMemberManager.BiddersPerformanceInfoList.Count > 0)
                {
                    FilterPer();
                }
                if (BidderMemberManager.BiddersProjectInfoList.Count > 0)
                {
                    FilterProject();
                }
            }
            else
            {
                this.QualificationList.Clear();
                this.HonorList.Clear();
                this.PerformanceList.Clear();
                this.ProjectList.Clear();
            }
        }
        /// <summary>
        /// Rewrites RowIds as "1", "2", … in list order, keeping them contiguous after removals.
        /// </summary>
        public void SortBiddersList()
        {
            int index = 1;
            foreach (var item in BiddersInfoList)
            {
                item.RowId = index.ToString();
                index++;
            }
        }
        /// <summary>
        /// Organization code of the bidder set by BidderSelect. Its emptiness decides whether child
        /// grids are filtered or cleared.
        /// </summary>
        string selectedOrganizationCode;
        /// <summary>
        /// Imports bidder data from a file picked by the user. Cancelling leaves FileNames empty,
        /// so nothing happens. Only the first chosen file is used.
        /// </summary>
        public void ImportData()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "投标人文件|*.xml;*.etu;*.zip";
            openFileDialog.ShowDialog();
            string[] listFiles = openFileDialog.FileNames;
            if (listFiles.Length > 0)
            {
                var fileName = openFileDialog.FileName;
                var importPath = biddersBidEtuPath;
                // An .xml file that parses as XML is merged directly. Otherwise it is decrypted
                // into the staging file, and a return value of -404 from DecryptFile is logged and
                // reported, ending the import.
                if (fileName.ToLower().EndsWith(".xml"))
                {
                    if (XmlHelper.IsXmlFile(fileName))
                    {
                        importPath = fileName;
                    }
                    else
                    {
                        if (FileEncryptTool.DecryptFile(fileName, biddersBidEtuPath, DecryptionKey, true) == -404)
                        {
                            LogHelper.WriteLog(@"文件解密失败，请检查操作是否正确！");
                            this.MessageBoxService.Warning(@"文件解密失败，请检查操作是否正确！");
                            return;
                        }
                    }


                }
                else if (fileName.ToLower().EndsWith(".zip"))
                {
                    // Each zip is extracted into a folder with a new GUID name, so repeated
                    // imports never overwrite earlier extractions. Its bid\config.xml is then
                    // processed into the staging file.
                    string epsPath = AppDomain.CurrentDomain.BaseDirectory + @"temp\tempFile\einfo_Zip" + Guid.NewGuid().ToString();
                    ZipHelper.UnZipFiles(fileName, epsPath, false, "");
                    GetEtuBaseData(epsPath + @"\bid\config.xml", biddersBidEtuPath);
                }
                else
                {                  
                        this.MessageBoxService.Warning("暂不支持该格式文件导入！");
                        return;
                }
                // The current grid is saved and validated before merging. If the lead or
                // consortium rules fail, the import is abandoned and nothing is merged.
                if (!SaveData())
                {
                    return;
                }
                // Merges the import source into the working config, then reloads the XML and all
                // lists so memory matches the merged file.
                BidderMemberManager.UpdateAllMembersBidToXml(importPath, configPath);
                mebersBidElement = XElement.Load(configPath);
                LoadbiddersInfoListData();
                LoadbiddersQuaInfoListData();
                LoadbiddersHonorInfoListData();
                LoadbiddersPerformanceInfoListData();
                LoadbiddersProjectInfoListData();

                // An empty result is reported as no data imported. Otherwise the first bidder is
                // selected and success is reported.
                if (BiddersInfoList == null || BiddersInfoList.Count == 0)
                {
                    this.MessageBoxService.Warning("暂无数据导入");
                } 
                else
                {
                    SelectedBidderInfo = BiddersInfoList.FirstOrDefault();

                    this.MessageBoxService.Info("导入成功！");
                }
            }
        }
    }
}
