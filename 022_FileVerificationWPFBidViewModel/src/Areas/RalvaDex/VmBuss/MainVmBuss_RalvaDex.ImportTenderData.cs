/*
 * Applies a tender XML document to a bidder file and keeps that file's Word templates in step with
 * its data. ImportTenderData copies tender values into the project info entries and derives the
 * consortium, winner and Tbbh entries. It then reloads the template list, rebuilds each Word
 * document group through the shared StaticObj caches and writes the data XML. AfterUpdate runs
 * version-gated update steps and refreshes the Word view model. UnZipBidTemplateFile picks a
 * .fvtemplate archive from the template type, version and document settings and extracts it, and
 * BeforeUpdateDY can reject an import by throwing CustomError.
 */
using FileVerification.Business.DataManager;
using FileVerification.Business.TxFileUpdate.RalvaDex;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    /// <summary>
    /// 辅机招
    /// </summary>
    public partial class MainVmBuss_RalvaDex : MainVmBussBase
    {
        /// <summary>
        /// Fills the bidder file from the tender XML, then regenerates the Word documents and the
        /// data XML, in that order, so that the output reflects the new values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            // Only tender entries with IsWordMark set are used, matched by bookmark name, and the
            // first match wins; a project entry with no match keeps its current value.
            var tenderValues =
                ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);
            // With a freshly created empty list, the copy loop and every lookup below find
            // nothing, but IsNeedTbbh and the table id are still set.
            if (currentPrjFile.ProjectInfoList == null)
            {
                currentPrjFile.ProjectInfoList = new FileVerification.Common.ThreadSafeObservableCollection<ProjectNumberInfo>();
            }

            foreach (var bidInfo in currentPrjFile.ProjectInfoList)
            {
                var zbInfo = tenderValues.FirstOrDefault(q => q.IsWordMark && q.OutBookMarkName == bidInfo.OutBookmarkName);
                if (zbInfo != null)
                    bidInfo.Value = zbInfo.Value;
            }

            // The consortium field is expected to exist. If it is missing, it is left untouched.
            var consortName = currentPrjFile.ProjectInfoList.FirstOrDefault(q => q.ValidateName == ProjectInfoConst.ValiName_IsAcceptConsortium);
            // If consortium is not accepted, the entry is hidden and blanked; otherwise it is
            // shown and set to "是" when at least one ProjectTableList row is enabled, else "否"
            // (three rows, one enabled → "是").
            if (consortName != null && !currentPrjFile.IsAcceptConsortium)
            {
                consortName.IsHide = true;
                consortName.Value = "";
            }
            else if (consortName != null)
            {
                consortName.IsHide = false;
                if (currentPrjFile.ProjectTableList.Any(x => x.IsEnable))
                    consortName.Value = "是";
                else
                    consortName.Value = "否";
            }

            var tmpProjectInfo = currentPrjFile.ProjectInfoList.FirstOrDefault(q => q.ValidateName == ProjectInfoConst.ValiName_Winner);

            // The winner comes from Winner only when IsGet text is exactly "是"; a missing IsGet
            // node or any other text falls back to RandomWinner.
            var zbIsGet = zbXml.SelectSingleNode("//ZbAndPriceCheck/IsGet");
            if (tmpProjectInfo != null)
            {
                if (zbIsGet != null && zbIsGet.InnerText == "是")
                {
                    // If the chosen node is absent, the winner entry keeps its previous value.
                    var tmpWinner = zbXml.SelectSingleNode("//ZbAndPriceCheck/Winner");
                    if (tmpWinner != null)
                    {
                        tmpProjectInfo.Value = tmpWinner.InnerText;
                    }
                }
                else
                {
                    var tmpRandomWinner = zbXml.SelectSingleNode("//ZbAndPriceCheck/RandomWinner");
                    if (tmpRandomWinner != null)
                    {
                        tmpProjectInfo.Value = tmpRandomWinner.InnerText;
                    }
                }
            }
            var zbTbbh = zbXml.SelectSingleNode("//ZbAndPriceCheck/TbbhCheck");
            // False unless the TbbhCheck node exists with text exactly "是".
            currentPrjFile.IsNeedTbbh = zbTbbh != null && zbTbbh.InnerText == "是";

            // Takes the id attribute of the first Table element in the config whose name attribute
            // is "开标记录表字段".
            currentPrjFile.AttachmentFileTableId = currentPrjFile.XElementConfig
                .Elements(XName.Get("Table")).FirstOrDefault(q => q.Attribute("name")?.Value == "开标记录表字段")
                .Attribute("id").Value;

            var tmp_IsNeedTbbh =
                currentPrjFile.ProjectInfoList.FirstOrDefault(q => q.ValidateName == ProjectInfoConst.ValiName_IsNeedTbbh);
            if (tmp_IsNeedTbbh != null)
            {
                // Must run after IsNeedTbbh is set above, since it mirrors that flag as "是"/"否".
                tmp_IsNeedTbbh.Value = currentPrjFile.IsNeedTbbh ? "是" : "否";
            }

            var wordVM = FileVerification.WPF.ViewModelBase.ViewModelExtensions.GetVM<FileVerification.WPF.Bid.ViewModel.WordEditViewModel>();
            // The template list is reloaded before grouping, so the groups reflect the current
            // file rather than a stale list.
            ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);
            //模板
            foreach (string grp in currentPrjFile.WordTemplateConfigList
                .GroupBy(t => t.ShortName)
                .Select(t => t.Key)
                .ToList())
            {
                // One bookmark-to-template-path map per ShortName group; TemplateLinkId takes
                // precedence over TemplateLinkId2, and items with neither are skipped.
                var dictTemplate = new Dictionary<string, string>();
                foreach (var item in currentPrjFile.WordTemplateConfigList
                                                        .Where(t => t.ShortName == grp))
                {
                    // The key falls back to BookMark when the template bookmark is null; a
                    // repeated key makes Dictionary.Add throw ArgumentException, which ends the
                    // import.
                    if(!string.IsNullOrEmpty(item.TemplateLinkId))
                        dictTemplate.Add(item.TemplateBookmark ?? item.BookMark, currentPrjFile.BaseDir + item.TemplateUrl);
                    else if(!string.IsNullOrEmpty(item.TemplateLinkId2))
                        dictTemplate.Add(item.TemplateBookmark2 ?? item.BookMark, currentPrjFile.BaseDir + item.TemplateUrl2);
                }
                // The document path is BaseDir and ShortName concatenated with no separator added,
                // so BaseDir is expected to end in one.
                wordVM.WordOperate.DynamicSwitchWord(currentPrjFile.BaseDir + grp,
                    currentPrjFile.ValidateList,
                    dictTemplate,
                    StaticObj.WordTextFieldValueCache,
                    StaticObj.WordCheckBoxValueCache,
                    StaticObj.WordTextFieldEmptyValueCache,
                    StaticObj.WordTableCache,
                    StaticObj.DiabledWordFields,
                    StaticObj.SyncCanEditWordFieldDict);
            }

            // Runs last so the data XML is built from the values set above.
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }

        /// <summary>
        /// The three version checks are independent and run in sequence, so one update can trigger
        /// several of these steps.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // new decimal(2.30) equals 2.3, so a must-update version of 2.25 runs this block and
            // 2.31 does not.
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion <= new decimal(2.30))
            {
                TxFileUpdate_RalvaDex.UpdateBidTx_2_30(prjFileInfo);

                var wordVM = FileVerification.WPF.ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();
                // Field text is prepared before UpdateAllWord so the refreshed documents use it.
                wordVM.WordEditBuss.PrepareWordFieldText(prjFileInfo, null);
                wordVM.UpdateAllWord(true);
            }

            // Gated on FormatHelper.SortIdxCompare of "1.30" against the current update version.
            if (FormatHelper.SortIdxCompare("1.30", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
            {
                TxFileUpdate_RalvaDex.UpdateBidTx_1_30(prjFileInfo);

                FileVerification.WPF.ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>()
                    .UpdateAllWord(true);
            }

            // Requires the version string to be exactly "5" (for example "5.0" does not match) and
            // a must-update version below 2.47.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "5" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < new decimal(2.47))
            {
                var wordVM = FileVerification.WPF.ViewModelBase.ViewModelExtensions.GetVM<WordEditViewModel>();
                //模板
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                foreach (string grp in prjFileInfo.WordTemplateConfigList
                    .GroupBy(t => t.ShortName)
                    .Select(t => t.Key)
                    .ToList())
                {
                    var dictTemplate = new Dictionary<string, string>();
                    foreach (var item in prjFileInfo.WordTemplateConfigList
                                                            .Where(t => t.ShortName == grp))
                    {
                        if (!string.IsNullOrEmpty(item.TemplateLinkId))
                            dictTemplate.Add(item.TemplateBookmark ?? item.BookMark, prjFileInfo.BaseDir + item.TemplateUrl);
                        else if (!string.IsNullOrEmpty(item.TemplateLinkId2))
                            dictTemplate.Add(item.TemplateBookmark2 ?? item.BookMark, prjFileInfo.BaseDir + item.TemplateUrl2);
                    }
                    wordVM.WordOperate.DynamicSwitchWord(prjFileInfo.BaseDir + grp,
                                        prjFileInfo.ValidateList,
                                        dictTemplate,
                                        StaticObj.WordTextFieldValueCache,
                                        StaticObj.WordCheckBoxValueCache,
                                        StaticObj.WordTextFieldEmptyValueCache,
                                        StaticObj.WordTableCache,
                                        StaticObj.DiabledWordFields,
                                        StaticObj.SyncCanEditWordFieldDict);
                }
                // One full refresh after all groups are switched, rather than one per group.
                wordVM.UpdateAllWord(true);
            }

        }

        /// <summary>
        /// Builds the archive name from the base directory, the template type, an optional version
        /// and a suffix, then extracts the archive into a folder of the same name and returns that
        /// folder with a trailing backslash.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string UnZipBidTemplateFile(BidderFileInfo prjFileInfo, string zbFileVersion)
        {
            //投标文件模板覆盖
            string templateFile = AppDomain.CurrentDomain.BaseDirectory + @"Data\BidWord\" + prjFileInfo.TemplateFileType.ToString();
            // The version is appended only when an archive with exactly that name exists, checked
            // before any suffix is added.
            if (System.IO.File.Exists(templateFile + zbFileVersion + ".fvtemplate"))
            {
                templateFile += zbFileVersion;
            }
            if (FormatHelper.SortIdxCompare(zbFileVersion, "1.30", true) && prjFileInfo.ZbDocument != null)
            {
                // "常规" adds "_普通" whatever the edit type; any other value, or a missing node (null
                // via ?.), adds "_电子标" only when the edit type is not normal.
                if (prjFileInfo.ZbDocument.SelectSingleNode(LefttreeFunctionName.Other_EchmCode)?.InnerText == "常规")
                {
                    templateFile += "_普通";
                }
                else if(!prjFileInfo.IsNormalEditType)
                {
                    templateFile += "_电子标";
                }
            }
            else if (FormatHelper.SortIdxCompare(zbFileVersion, "1.12", true) && prjFileInfo.ZbDocument != null)
            {
                // In this branch, only "通华" combined with a non-normal edit type adds "_电子标";
                // otherwise no suffix is added.
                if (prjFileInfo.ZbDocument.SelectSingleNode(LefttreeFunctionName.Other_EchmCode)?.InnerText == "通华" && !prjFileInfo.IsNormalEditType)
                {
                    templateFile += "_电子标";
                }
            }
            string wordTemplateFile = templateFile + ".fvtemplate";
            // This second check covers the suffixed name; for example, type T, version 1.30 and
            // "常规" need "T1.30_普通.fvtemplate".
            if (!System.IO.File.Exists(wordTemplateFile))
            {
                throw new CustomError($"Word模板文件 {System.IO.Path.GetFileNameWithoutExtension(wordTemplateFile)} 丢失 ！");
            }
            // Extracts into a directory named like the archive without its extension, which is the
            // path returned below.
            ZipHelper.UnZipFiles(wordTemplateFile, templateFile, true);
            return templateFile + @"\";
        }

        /// <summary>
        /// Throws CustomError when both SortIdxCompare checks pass against "1.30" and does nothing
        /// otherwise.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void BeforeUpdateDY(BidderFileInfo prjFileInfo, string zbVersion)
        {
            if (FormatHelper.SortIdxCompare("1.30", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && FormatHelper.SortIdxCompare(zbVersion, "1.30", true))
            {
                throw new CustomError($"当前投标已是电子标，不需要继续导入招标版本为 {zbVersion} 的招标文件版本！");
            }
        }
    }
}
