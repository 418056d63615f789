/*
 * Drives one kind of bid project: it loads and filters its info and table data, imports tender
 * data, reads a bidder's data package for comparison, saves edits, and applies version upgrades.
 * LoadData and ImportTenderData both choose the bid-total method and then remove the tables that
 * method does not use. Saves return the ids of edited info items and tables, and UpdateJlfy
 * recomputes a total whenever its inputs change. Word documents are switched through the shared
 * WordEditViewModel and the StaticObj caches, after ReloadWordTemplateList has refreshed the
 * template list. AfterUpdateDY runs version-gated upgrade steps in ascending order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common;
using System.IO;
using FileVerification.Business.DataManager;
using FileVerification.Model;
using System.Xml.Linq;
using System.Xml;
using FileVerification.Business;
using System.Windows.Forms;
using System.Data;
using FileVerification.WPF.ViewModelBase.Common;
using Newtonsoft.Json;
using System.Xml.XPath;
using FileVerification.Business.TxFileUpdate.FjJl;
using FileVerification.Business.Interface;
using FileVerification.Business.ProjectReuse;
using System.Windows.Input;
namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss
{
  public class MainVmBuss_FjJl : MainVmBussBase
  {
    /// <summary>
    /// The Jlfy keys feed UpdateJlfy and the change checks in the save methods. EditTableId1–4 are
    /// reported as edited on every SaveProjectInfo. The Zb keys drive GetZbXmlFile, and the Version
    /// keys are the thresholds compared in AfterUpdateDY.
    /// </summary>
    private const string JlfyTableId = "JlfyTableId";
    private const string JlfyFieldName = "JlfyFieldName";
    private const string JlfyBookmark = "JlfyBookmark";
    private const string JlfyInfoId = "JlfyInfoId";
    private const string JlfyBaseInfoId = "JlfyBaseInfoId";
    private const string JlfyRowFieldName = "JlfyRowFieldName";
    private const string SwitchWordBookmark = "SwitchWordBookmark";
    private const string EditTableId1 = "EditTableId1";
    private const string EditTableId2 = "EditTableId2";
    private const string EditTableId3 = "EditTableId3";
    private const string EditTableId4 = "EditTableId4";
    private const string ZbFolder = "ZbFolder";
    private const string ZbFileMark = "ZbFileMark";
    private const string ZbFilePattern = "ZbFilePattern";
    private const string VersionTx29Current = "VersionTx29Current";
    private const string VersionTx29Config = "VersionTx29Config";
    private const string VersionTx211Current = "VersionTx211Current";
    private const string VersionTx211Config = "VersionTx211Config";
    private const string VersionTx212Current = "VersionTx212Current";

    public MainVmBuss_FjJl(IWindowManager windowManager, IMessageBoxService messageBoxService)
      : base(windowManager, messageBoxService)
    {
    }
    /// <summary>
    /// Only a BehindUpdate file is upgraded and then re-read into memory, and only that case
    /// returns true. Every other update type is left alone and returns false.
    /// </summary>
    public override bool UpdateFile(BidderFileInfo prjFileInfo)
    {
      if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
      {
        //文件升级
        UpgradeOldArchives(prjFileInfo, false);
        ProjectFileManager.Instance.ReadBidderData(prjFileInfo);
        return true;
      }
      return false;
    }

    /// <summary>
    /// The order matters: info and table data must be loaded before the bid-total method is read
    /// from the info list, and the table list must be filtered before attachments are loaded and
    /// the config is saved.
    /// </summary>
    public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
    {
      //加载工程信息表
      ProjectInfoManager.LoadProjectNumberData(bidderFile);
      //加载报价明细表
      ProjectTableManager.LoadProjectTableData(bidderFile);
      ProjectTableManager.SetProjectTableColShowInEdit(bidderFile);
      List<ProjectTable> unNeedTables = new List<ProjectTable>();
      // The info-table value comes first. A non-empty BidTotalCalculate element in
      // CatalogConfig.xml then overrides it.
      bidderFile.BidTotalCalculate = bidderFile.ProjectInfoList.Where(w => w.Name == "招标报价汇总方式").Select(w => w.Value).FirstOrDefault().ParseEnum<BidTotalCalculateMethod>();
      // The PrjData folder must exist, because Directory.GetFiles throws for a missing directory.
      // A missing CatalogConfig.xml yields null, and File.Exists then returns false.
      string prjJsonFilePath = System.IO.Directory.GetFiles(Path.Combine(bidderFile.BaseDir, "PrjData"), "CatalogConfig.xml").FirstOrDefault();
      if (File.Exists(prjJsonFilePath))
      {
        string BidTotalCalculateStr = System.Xml.XPath.Extensions.XPathSelectElement(XElement.Load(prjJsonFilePath), "//BidTotalCalculate")?.Value;
        // A missing element keeps the info-table value; Enum.Parse throws when it holds an unknown name.
        if (!string.IsNullOrEmpty(BidTotalCalculateStr))
          bidderFile.BidTotalCalculate = (BidTotalCalculateMethod)Enum.Parse(typeof(BidTotalCalculateMethod), BidTotalCalculateStr);
      }

      // UnitPrice drops the two bill-of-quantities tables, and any other method drops 计日工表. For
      // example, with UnitPrice a list holding 工程量清单报价表 and 计日工表 keeps only 计日工表.
      foreach (var table in bidderFile.ProjectTableList)
      {
        if (bidderFile.BidTotalCalculate == BidTotalCalculateMethod.UnitPrice)//单价汇总
        {
          if (table.Name == "工程量清单报价表" || table.Name == "电子标数据用量清单报价表")
            unNeedTables.Add(table);
        }
        else
        {
          if (table.Name == "计日工表")
            unNeedTables.Add(table);
        }
      }
      // Removal happens in a second loop because removing from ProjectTableList inside the foreach
      // above would invalidate its enumerator.
      foreach (var item in unNeedTables)
      {
        bidderFile.ProjectTableList.Remove(item);
      }

      //加载附件相关项
      ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
      SaveProjectTable(bidderFile);

    }

    /// <summary>
    /// Derives the consortium flag, writes the catalog config, and marks every info item as
    /// unchanged so that freshly loaded values do not look like edits.
    /// </summary>
    private void SaveProjectTable(BidderFileInfo bidderFile)
    {
      //是否选择了联合体投标
      var p = bidderFile.ProjectInfoList.FirstOrDefault(a => a.Name == "是否有多个法定代表人");
      if (p != null)
      {
        // Any value other than exactly "是" sets the flag to false. If the item is absent, the flag
        // keeps its previous value.
        bidderFile.IsSupplementTender = p.Value == "是";
      }
      // Plain concatenation, so BaseDir must end with a path separator.
      bidderFile.XElementConfig.Save(bidderFile.BaseDir + "PrjData\\CatalogConfig.xml");

      foreach (ProjectNumberInfo prjNumberInfo in bidderFile.ProjectInfoList)
      {
        prjNumberInfo.IsValueChange = false;
      }
    }

    /// <summary>
    /// All four out values are set before the dialog opens, so the cancel, missing-file and
    /// failed-unzip paths still return empty collections and strings.
    /// </summary>
    public override bool ReadProjectDataFormFile(out ThreadSafeObservableCollection<ProjectNumberInfo> prjInfos, out ThreadSafeObservableCollection<ProjectTable> tables, out string unzipDir, out string errorMsg)
    {
      unzipDir = string.Empty;
      errorMsg = string.Empty;
      prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
      tables = new ThreadSafeObservableCollection<ProjectTable>();
      //信息表对比
      var ProjectInfoCmptList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
      //报价明细表对比
      var ProjectTableCmptList = new ThreadSafeObservableCollection<ProjectTable>();
      //修改删除新增列表表
      var valList = new ThreadSafeObservableCollection<ValidateInfo>();
      var SelectList = new ThreadSafeObservableCollection<SelectInfo>();


      OpenFileDialog fileDialog = new OpenFileDialog();
      fileDialog.Filter = "数据用量清单|*.zip;*.ydsb";

      if (fileDialog.ShowDialog() == DialogResult.OK)
      {
        List<TableValidate> selKeyValList = new List<TableValidate>();
        string bidFileName = fileDialog.FileName;
        if (File.Exists(bidFileName))
        {
          var extension = Path.GetExtension(bidFileName).ToLower();
          var UnzipDirNew = "";
          var UnzipDirOld = "";
          // Each import unpacks into a fresh GUID-named folder under Temp, so repeated imports
          // never overwrite each other's files.
          var UnzipDir = AppDomain.CurrentDomain.BaseDirectory + "Temp//" + Guid.NewGuid().ToString() + "//";
          if (ZipHelper.UnZipFiles(bidFileName, UnzipDir, false, ""))
          {
            unzipDir = UnzipDir;
            bool isBid = false; //是否投标文件
            // For .ydsbb, .ydsb and .zip, the package is accepted only when the DataType attribute
            // on data.xml's root equals TemplateFileType.bidtb. The data is then read from the 投标
            // subfolder.
            if (extension == ".ydsbb" || extension == ".ydsb" || extension == ".zip")
            {
              //数据模板文件检查
              string dataXmlPath = UnzipDir + "data.xml";
              isBid = XmlHelper.GetXmlAttributeValue(XDocument.Load(dataXmlPath).Root, "DataType") == TemplateFileType.bidtb.ToString();
              UnzipDirOld = UnzipDir + @"投标\";
            }
            else if (extension == ".ydsbz")
            {
              isBid = true;
              // For .ydsbz the package is assumed to be a bid. Its data comes from the first .ydsb
              // file in the 招标 subfolder, or null if there is none.
              UnzipDirNew = Directory.GetFiles(UnzipDir + @"招标\").Where(a => a.ToLower().EndsWith(".ydsb")).FirstOrDefault();
            }
            if (!isBid)
            {
              errorMsg = "您选择的是招标文件,请选择投标人制作的数据用量清单！";
              return false;
            }
            else
            {
              //项目信息对比


              //获取通用的配置文件用作对比，确保对比显示相同
              string modifyConfigURL = Path.Combine(ConfigInfoManager.PrepareFileTemplateFile("zjconfig", "", ProjectFileManager.CurrentBidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion), "PrjData\\CatalogConfig.xml");
              
              if (!string.IsNullOrEmpty(modifyConfigURL))
              {
                var doc = ProjectReuseManager.ProjectInfosBuild(ProjectInfoCmptList, valList, modifyConfigURL, "");
                ProjectReuseManager.ProjectTablesBuild(ProjectTableCmptList,valList, selKeyValList, doc);

                // Exactly one source overlays the skeleton: the .ydsb XML when one was found,
                // otherwise the 投标 folder. If neither path is set, the skeleton is left without
                // imported values.
                if (!string.IsNullOrEmpty(UnzipDirNew))
                {
                  XDocument docNew = XDocument.Load(UnzipDirNew);
                  ProjectReuseManager.ProjectInfoCmpt(ProjectInfoCmptList, valList, docNew);
                  ProjectReuseManager.ProjectTableFieldCmpt(ProjectTableCmptList, docNew, true);
                }
                else if (!string.IsNullOrEmpty(UnzipDirOld))
                {
                  ProjectInfoManager.GetAllModel(UnzipDirOld, ProjectInfoCmptList);
                  ProjectInfoManager.GetProjectTableList(UnzipDirOld, ProjectTableCmptList);
                }

                // Collects the rows of every project node whose IsNewUpdate child equals 1. These
                // feed the selection list that SelectListUpdate builds.
                var NewUpdateElements = doc.XPathSelectElements("//Root/Project/*[IsNewUpdate=1]/Row").ToList();
                if (NewUpdateElements != null && NewUpdateElements.Count > 0)
                {
                  ProjectReuseManager.SelectListUpdate(SelectList, NewUpdateElements);
                }

                // Items with empty values are dropped, and 受让人 is always excluded from the
                // comparison.
                prjInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(ProjectInfoCmptList.Where(x => !string.IsNullOrEmpty(x.Value) && x.Name != "受让人").ToList());
                foreach (var item in prjInfos)
                {
                  ProjectReuseManager.FormatProjectInfoValue(item);
                }

                // Tables without rows are dropped. Every remaining row starts selected and gets a
                // back-reference to its table before its fields are formatted.
                tables = new ThreadSafeObservableCollection<ProjectTable>(ProjectTableCmptList.Where(x => x.TabRows != null && x.TabRows.Count > 0).ToList());

                //顺序表不需要对比，顺序表以最新的为主动态加载，默认都需要引用，顺序表的值取自工程信息表
                foreach (var item in tables)
                {
                  item.IsShowSelect = true;
                  foreach (var row in item.TabRows)
                  {
                    row.IsSelected = true;
                    row.PrjTable = item;

                    foreach (var field in row.TabRows.Values)
                    {
                      ProjectReuseManager.FormatProjectSpecializedInfoValue(field);
                    }
                  }
                }
              }

              // Visibility is applied against the currently open bidder file, not against the
              // imported data.
              ProjectInfoManager.SetProjectInfoVisible(ProjectFileManager.CurrentBidderFileInfo, prjInfos);
              return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// The returned lists are the union of several sources and may hold duplicates. Ids come from
    /// the edited info items, the Jlfy recalculation and the table save. Table ids come from
    /// JlfyTableId, the changed tables, and the four EditTableId keys, which are always added.
    /// </summary>
    public override void SaveProjectInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, out List<string> editPrjInfoIds, out List<string> editTableIds)
    {
      editPrjInfoIds = new List<string>();
      editTableIds = new List<string>();
      List<string> prjInfoIds = prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
      editPrjInfoIds.AddRange(prjInfoIds);
      WordEditViewModel wordEditVm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
      // Templates are reloaded before the Word view reloads the listed catalog ids, so the view
      // reads the refreshed template list.
      if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
      {
        ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
        wordEditVm.LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
      }
      // A changed info item bound to JlfyFieldName triggers a recalculation here. The table save
      // below can trigger a second one when the Jlfy table itself changed.
      if (projectEditInfo.AllProjectNumberList.Any(x => x.WordFieldName == JlfyFieldName && x.IsValueChange))
      {
        List<string> jlfyIds = UpdateJlfy(prjFileInfo);
        editPrjInfoIds.AddRange(jlfyIds);
        editTableIds.Add(JlfyTableId);
      }
      List<string> tableInfoIds = SaveProjectTable(prjFileInfo, projectEditInfo, null);
      editPrjInfoIds.AddRange(tableInfoIds);
      editTableIds.AddRange(projectEditInfo.AllProjectTableList.Where(x => x.IsValueChange).Select(x => x.Id).Distinct());
      editTableIds.AddRange(new List<string>() { EditTableId1, EditTableId2, EditTableId3, EditTableId4 });
    }

    /// <summary>
    /// Same save sequence as SaveProjectInfo, but it collects no ids and does not check the Jlfy
    /// info field.
    /// </summary>
    public override void SaveProjectReuseInfo(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo)
    {
      prjFileInfo.SaveEditProjectNumberInfo(projectEditInfo.AllProjectNumberList);
      if (projectEditInfo.NeedReloadWordCatalogIds.Count > 0)
      {
        ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
        ViewModelExtensions.GetVM<WordEditViewModel>(false).LoadWordTemplateList(projectEditInfo.NeedReloadWordCatalogIds);
      }
      SaveProjectTable(prjFileInfo, projectEditInfo, null);
    }

    /// <summary>
    /// Passing specTables limits the save to those tables. Null saves every table in the edit info.
    /// </summary>
    public override List<string> SaveProjectTable(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
    {
      IList<ProjectTable> saveTables = specTables != null ? specTables : projectEditInfo.AllProjectTableList;
      List<string> editIds = new List<string>();
      prjFileInfo.SaveEditProjectTable(saveTables);
      if (saveTables.Any(x => x.Bookmark == JlfyBookmark && x.IsValueChange))
      {
        List<string> jlfyIds = UpdateJlfy(prjFileInfo);
        editIds.AddRange(jlfyIds);
      }
      return editIds;
    }

    /// <summary>
    /// fileFolder is concatenated directly with ZbFolder, so it must end with a separator. The
    /// first file whose upper-cased path contains ZbFileMark after position 0 wins. A match at
    /// index 0 is ignored. Otherwise the first file matching ZbFilePattern is returned, or null,
    /// and "" is returned when the folder is absent.
    /// </summary>
    public static string GetZbXmlFile(string fileFolder)
    {
      if (Directory.Exists(fileFolder + ZbFolder))
      {
        foreach (string file in Directory.EnumerateFiles(fileFolder + ZbFolder))
        {
          if (file.ToUpper().LastIndexOf(ZbFileMark) > 0)
          {
            return file;
          }
        }
        return Directory.EnumerateFiles(fileFolder + ZbFolder, ZbFilePattern).FirstOrDefault();
      }
      return "";
    }

    public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
    {
      // Values are matched by item name. Items with no counterpart in the tender data keep their
      // current value.
      List<ProjectNumberInfo> projInfolist = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);

      if (currentPrjFile.ProjectInfoList == null)
        currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
      // UnitPrice is the default. An item named 招标报价汇总方式 with a value overrides it, and Enum.Parse
      // throws if that value is not a member name.
      currentPrjFile.BidTotalCalculate = BidTotalCalculateMethod.UnitPrice;
      //工程信息表
      foreach (var item in currentPrjFile.ProjectInfoList)
      {
        var bidInfo = projInfolist.FirstOrDefault(p => p.Name == item.Name);
        if (bidInfo != null)
        {
          item.Value = bidInfo.Value;
        }
        if (item.Name== "招标报价汇总方式" && !string.IsNullOrEmpty(item.Value))
        {
          currentPrjFile.BidTotalCalculate = (BidTotalCalculateMethod)Enum.Parse(typeof(BidTotalCalculateMethod), item.Value);
        }
      }

      // A project without a 受让人 item is left as it is.
      var companyItem = currentPrjFile.ProjectInfoList.FirstOrDefault(s => s.Name == "受让人");
      // If consortium bids are not accepted, the item is hidden and cleared. Otherwise it is shown
      // and set from the dbrgc table: more than one row gives "是", and zero or one row gives "否".
      if (companyItem != null && !currentPrjFile.IsAcceptConsortium)
      {
        companyItem.IsHide = true;
        companyItem.Value = "";
      }
      else if (companyItem != null)
      {
        companyItem.IsHide = false;
        //联合体投标工价表有超过1行数据则默认为2个法定代表人
        if (currentPrjFile.ProjectTableList.Any(a => a.Code == "dbrgc" && a.TabRows != null && a.TabRows.Count > 1))
        {
          companyItem.Value = "是";
        }
        else
        {
          companyItem.Value = "否";
        }
      }

      //是否需要投标保函
      var tbbhNode = zbXml.SelectSingleNode("Root/ProjectInfo/Project[@Name='安徽省电子招标投标交易平台专用标志']");
      // True only when the node exists and its text is exactly "2". Any other text, or a missing
      // node, gives false.
      currentPrjFile.IsNeedTbbh = tbbhNode != null && tbbhNode.InnerText == "2";

      //顺序表是由工程信息表根据动态数据的所选值动态加载的，所以这里需要移除模型中非投标人拥有的模板
      List<ProjectTable> unNeedTables = new List<ProjectTable>();
      // Same filtering as in LoadData, driven by the method chosen just above.
      foreach (var table in currentPrjFile.ProjectTableList)
      {
        if (currentPrjFile.BidTotalCalculate == BidTotalCalculateMethod.UnitPrice)//单价汇总
        {
          if (table.Name == "工程量清单报价表" || table.Name == "电子标数据用量清单报价表")
            unNeedTables.Add(table);
        }
        else
        {
          if (table.Name == "计日工表")
            unNeedTables.Add(table);
        }
      }
      foreach (var item in unNeedTables)
      {
        currentPrjFile.ProjectTableList.Remove(item);
      }

      //附件文件相关表Id
      currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig.Elements(XName.Get("Catagory")).FirstOrDefault(t =>
          t.Attribute(XName.Get("Code")) != null && t.Attribute(XName.Get("Code")).Value == "fj").Attribute(XName.Get("ID")).Value;
      //是否需要投标保函
      var xmData = currentPrjFile.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "T_PROJTYPEID_PROPERTIES");
      // The T_PROJTYPEID_PROPERTIES item mirrors IsNeedTbbh as "是" or "否", and only when that item
      // exists.
      if (xmData != null)
        xmData.Value = currentPrjFile.IsNeedTbbh ? "是" : "否";

      WordEditViewModel wordEditVm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
      ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);
      // Each distinct DocumentUrl is switched once. The inner query does not filter by document,
      // so every document gets the same dictionary. Dictionary.Add throws if two configs resolve
      // to the same bookmark.
      foreach (string documentUrl in currentPrjFile.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList())
      {
        Dictionary<string, string> templateDict = new Dictionary<string, string>();
        foreach (var config in currentPrjFile.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2)))
        {
          if (!string.IsNullOrEmpty(config.TemplateLinkId))
          {
            // TemplateLinkId wins over TemplateLinkId2. The key falls back to BookMark when
            // TemplateBookmark is null.
            templateDict.Add(config.TemplateBookmark ?? config.BookMark, currentPrjFile.BaseDir + config.TemplateUrl);
          }
          else if (!string.IsNullOrEmpty(config.TemplateLinkId2))
          {
            templateDict.Add(config.TemplateBookmark2 ?? config.BookMark, currentPrjFile.BaseDir + config.TemplateUrl2);
          }
        }
        wordEditVm.WordOperate.DynamicSwitchWord(currentPrjFile.BaseDir + documentUrl, currentPrjFile.ValidateList, templateDict, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, false, false, null, false);
      }
      // FileInfo.xml is written last, so it reflects the values, tables and Word switches applied
      // above.
      ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
    }

    /// <summary>
    /// Sums the base item and the JlfyRowFieldName field of every row in the child tables under
    /// JlfyTableId, then writes the total back. For example, a base of "10" and rows "2.5" and "3"
    /// give "15.5". If either info item is missing, nothing changes and an empty list is returned.
    /// </summary>
    protected List<string> UpdateJlfy(BidderFileInfo currentPrjFile)
    {
      List<string> editIds = new List<string>();
      decimal total = 0;
      var projectJlfyInfo = currentPrjFile.ProjectInfoList.Where(a => a.Id == JlfyInfoId).FirstOrDefault();
      var baseInfo = currentPrjFile.ProjectInfoList.Where(a => a.Id == JlfyBaseInfoId).FirstOrDefault();
      if (projectJlfyInfo != null && baseInfo != null)
      {
        // Empty values are skipped rather than converted, so an unfilled base or row adds nothing
        // to the total.
        if (!string.IsNullOrEmpty(baseInfo.Value))
        {
          total += Helper.ToDecimal(baseInfo.Value);
        }
        List<ProjectTable> jlfyTables = currentPrjFile.ProjectTableList.Where(a => a.Pid == JlfyTableId).ToList();
        // ToList never returns null, so the loop simply runs zero times when no child tables
        // exist.
        if (jlfyTables != null)
        {
          foreach (var table in jlfyTables)
          {
            if (table.TabRows != null)
            {
              foreach (var row in table.TabRows)
              {
                var field = row.TabRows.Values.FirstOrDefault(a => a.Name == JlfyRowFieldName);
                if (field != null && !string.IsNullOrEmpty(field.Value))
                {
                  total += Helper.ToDecimal(field.Value);
                }
              }
            }
          }
        }
        projectJlfyInfo.Value = total.ToString();
        editIds.Add(projectJlfyInfo.Id);
        // The linked capital item is found through the validate entry whose Id matches the total's
        // Id. If there is no entry or no linked item, only the total is updated.
        var validateInfo = currentPrjFile.ValidateList.Where(a => a.Id == projectJlfyInfo.Id).FirstOrDefault();
        var capitalInfo = validateInfo == null ? null : currentPrjFile.ProjectInfoList.Where(a => a.Id == validateInfo.LinkTextId).FirstOrDefault();
        if (capitalInfo != null)
        {
          // The total is scaled by 10000 before conversion. For example, 15.5 becomes "155000.0",
          // since decimal multiplication keeps one fractional digit here.
          capitalInfo.Value = Helper.MoneyToChinese((total * 10000).ToString());
          editIds.Add(capitalInfo.Id);
        }
      }
      return editIds;
    }

    /// <summary>
    /// Each upgrade step runs only when both FormatHelper.SortIdxCompare checks pass: one on the
    /// file's CurrentUpdateVersion and one on its ConfigUpdateVersion. The steps run in sequence,
    /// so a single call can apply all three.
    /// </summary>
    public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
    {
      if (FormatHelper.SortIdxCompare(VersionTx29Current, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, VersionTx29Config, false))
      {
        TxFileUpdate_FjJl.UpdateTxBid_2_9(prjFileInfo);
        // After the data upgrade, all Word documents are refreshed so they reflect the changed
        // values.
        ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true, null, null);
      }
      if (FormatHelper.SortIdxCompare(VersionTx211Current, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, VersionTx211Config, false))
      {
        TxFileUpdate_FjJl.UpdateBidTx_2_11(prjFileInfo);
        WordEditViewModel wordEditVm = ViewModelExtensions.GetVM<WordEditViewModel>(false);
        // Templates must be reloaded after UpdateBidTx_2_11, so that the switch below reads the
        // upgraded template list.
        ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
        foreach (string documentUrl in prjFileInfo.WordTemplateConfigList.GroupBy(x => x.DocumentUrl).Select(x => x.Key).ToList())
        {
          Dictionary<string, string> templateDict = new Dictionary<string, string>();
          // && binds tighter than ||. The filter therefore keeps configs with bookmark
          // SwitchWordBookmark and a TemplateLinkId, plus any config with a TemplateLinkId2.
          foreach (var config in prjFileInfo.WordTemplateConfigList.Where(x => x.BookMark == SwitchWordBookmark && !string.IsNullOrEmpty(x.TemplateLinkId) || !string.IsNullOrEmpty(x.TemplateLinkId2)))
          {
            if (!string.IsNullOrEmpty(config.TemplateLinkId))
            {
              templateDict.Add(config.TemplateBookmark ?? config.BookMark, prjFileInfo.BaseDir + config.TemplateUrl);
            }
            else if (!string.IsNullOrEmpty(config.TemplateLinkId2))
            {
              templateDict.Add(config.TemplateBookmark2 ?? config.BookMark, prjFileInfo.BaseDir + config.TemplateUrl2);
            }
          }
          wordEditVm.WordOperate.DynamicSwitchWord(prjFileInfo.BaseDir + documentUrl, prjFileInfo.ValidateList, templateDict, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, false, false, null, false);
        }
        // The full Word refresh runs once, after every document has been switched.
        wordEditVm.UpdateAllWord(true, null, null);
      }
      if (FormatHelper.SortIdxCompare(VersionTx212Current, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, VersionTx211Current, false))
      {
        TxFileUpdate_FjJl.UpdateBidTx_2_12(prjFileInfo);
      }
    }
  }
}
