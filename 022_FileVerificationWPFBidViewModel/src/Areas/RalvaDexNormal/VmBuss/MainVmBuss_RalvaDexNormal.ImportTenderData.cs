/*
 * Locates the tender XML in a project's ZB folder and merges tender data into a bidder file. It
 * also rebuilds the linked Word templates and applies version-gated data upgrades.
 * ImportTenderData copies tender values into ProjectInfoList and sets the consortium and
 * bid-guarantee items and the attachment table id. It then runs DynamicSwitchWord once per
 * distinct template, passing shared static caches, and writes the data XML last. AfterUpdate and
 * AfterUpdateDY test independent version conditions in sequence, so one call may run several
 * upgrade routines. Most of these routines are followed by a refresh of all Word documents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FileVerification.Business.DataManager;
using FileVerification.Business.TxFileUpdate.RalvaDexNormal;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    public partial class MainVmBuss_RalvaDexNormal : MainVmBussBase
    {
        #region 方法

        /// <summary>
        /// 获取ZB文件夹中的XML文件
        /// </summary>
        /// <param name="fileFolder"></param>
        /// <returns></returns>
        public static string GetZbXmlFile(string fileFolder)
        {
            // Stays empty only when the ZB folder does not exist; if the folder exists but holds
            // no .xml file, the fallback below yields null instead.
            string path = "";
            if (Directory.Exists(fileFolder + "\\ZB\\"))
            {
                //获取F*.XML有
                foreach (string file in Directory.EnumerateFiles(fileFolder + "\\ZB\\"))
                {
                    // The match is on the upper-cased full path, so it ignores case; for
                    // "C:\P\ZB\a-f-zbwj.xml" the text is found past index 0 and that file is
                    // returned at once, before any other file is considered.
                    if (file.ToUpper().LastIndexOf("F-ZBWJ.XML") > 0)
                    {
                        return file;
                    }
                }

                // Fallback when no F-ZBWJ.XML exists: the first .xml in the order the file system
                // enumerates, or null when there is none.
                path = Directory.EnumerateFiles(fileFolder + "\\ZB\\",
                    "*.xml").FirstOrDefault();
            }
            return path;
        }

        /// <summary>
        /// 导入招标文件数据
        /// </summary>
        /// <param name="zbXml"></param>
        /// <param name="currentPrjFile"></param>
        public override void ImportTenderData(XmlDocument zbXml, BidderFileInfo currentPrjFile)
        {
            //需要合并的信息
            List<ProjectNumberInfo> tenderList = ProjectInfoManager.GetTenderFileInfo(zbXml, currentPrjFile.ValidateList);
            // The list is created empty, so the merge loop below does nothing. The lookup of
            // "联合体名称" that follows then returns null and the consortium settings are skipped.
            if (currentPrjFile.ProjectInfoList == null)
            {
                currentPrjFile.ProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            }
            // Each bid item takes the Value of the first tender entry with the same Name; items
            // with no matching tender entry keep their current Value.
            foreach (var bidInfo in currentPrjFile.ProjectInfoList)
            {
                var zbInfo = tenderList.FirstOrDefault(c => c.Name == bidInfo.Name);
                if (zbInfo != null)
                {
                    bidInfo.Value = zbInfo.Value;
                }
            }

            // 是否联合体报价
            var siteIdInfo = currentPrjFile.ProjectInfoList.FirstOrDefault(c => c.Name == "联合体名称");
            // When the project does not accept a consortium, the item is hidden and its value
            // cleared, whatever the tender data held.
            if (siteIdInfo != null && !currentPrjFile.IsAcceptConsortium)
            {
                //当前工程不允许接受联合体报价时，不允许接受联合体报价
                siteIdInfo.IsHide = true;
                siteIdInfo.Value = "";
            }
            else if (siteIdInfo != null)
            {
                siteIdInfo.IsHide = false;
                // The value is the string "true" or "false", depending only on whether a table
                // named "联合体信息" exists in ProjectTableList.
                if (currentPrjFile.ProjectTableList.Any(c => c.Name == "联合体信息"))
                {
                    siteIdInfo.Value = "true";
                }
                else
                {
                    siteIdInfo.Value = "false";
                }
            }

            //处理是否有投标保函
            var tbbhInfo = currentPrjFile.ProjectInfoList.FirstOrDefault(c => c.Name == "需要投标保函");
            if (tbbhInfo != null)
            {
                // The Section_QYZZ node takes priority and Section_SCBH is used only when it is
                // absent; if neither exists, IsNeedTbbh and the item keep their previous values.
                // Only the exact text "presence" gives true.
                var need_tbbh = zbXml.SelectSingleNode(@"//Section_QYZZ[@bookmark='投标保函']");
                var need_tbbh2 = zbXml.SelectSingleNode(@"//Section_SCBH[@bookmark='投标保函']");
                if (need_tbbh != null) //如果包含这个节点,报价前处理下，是否要投投标保函
                {
                    currentPrjFile.IsNeedTbbh = need_tbbh.InnerText == "presence";
                    tbbhInfo.Value = currentPrjFile.IsNeedTbbh ? "true" : "false";
                }
                else if (need_tbbh2 != null) //如果包含这个节点,报价前处理下，是否要投投标保函
                {
                    currentPrjFile.IsNeedTbbh = need_tbbh2.InnerText == "presence"; //电子保函
                    tbbhInfo.Value = currentPrjFile.IsNeedTbbh ? "true" : "false";
                }
            }

            //加载文件表格ID 
            currentPrjFile.AttachmentFileTableId =
                currentPrjFile.XElementConfig.Elements("DataSync").FirstOrDefault(c => "1".Equals(c.Attribute("value").Value))
                    .Attribute("tableId").Value;



            #region 同步Word表格

            // The shared WordEditViewModel provides the WordOperate that performs each template
            // switch below.
            WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();

            // The template config list is reloaded before grouping, so the loop sees the current
            // project's templates.
            ProjectFileManager.Instance.ReloadWordTemplateList(currentPrjFile);


            // One pass per distinct TemplateUrl, in the order each URL first appears in the config
            // list.
            foreach (var templateUrl in currentPrjFile.WordTemplateConfigList.GroupBy(c => c.TemplateUrl).Select(c => c.Key).ToList())
            {
                // Maps a bookmark to the full path of the template linked there. Dictionary.Add
                // throws if two configs of one template yield the same bookmark key, or if the key
                // is null.
                Dictionary<string, string> linkFiles = new Dictionary<string, string>();
                foreach (var c in currentPrjFile.WordTemplateConfigList.Where(c => c.TemplateUrl == templateUrl))
                {
                    if (!string.IsNullOrEmpty(c.TemplateLinkId))
                    {
                        // TemplateLinkId wins over TemplateLinkId2. The key falls back to BookMark
                        // when the template bookmark is null. The path is BaseDir and the URL
                        // joined as plain strings, with no separator added.
                        linkFiles.Add(c.TemplateBookmark ?? c.BookMark, currentPrjFile.BaseDir + c.TemplateUrl);
                    }
                    else if (!string.IsNullOrEmpty(c.TemplateLinkId2))
                    {
                        linkFiles.Add(c.TemplateBookmark2 ?? c.BookMark, currentPrjFile.BaseDir + c.TemplateUrl2);
                    }
                }
                // The static caches in StaticObj are shared across every call here and in
                // AfterUpdateDY, so values gathered for one template remain visible to the next.
                wordEditViewModel.WordOperate.DynamicSwitchWord(currentPrjFile.BaseDir + templateUrl,
                    currentPrjFile.ValidateList, linkFiles, StaticObj.WordTextFieldValueCache,
                    StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache,
                    StaticObj.WordTableCache,
                    StaticObj.DiabledWordFields,
                    StaticObj.SyncCanEditWordFieldDict);
            }
            #endregion

            //创建数据XML
            ProjectFileManager.Instance.CreateDataXml(currentPrjFile);
        }

        /// <summary>
        /// 升级后更新
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // The decimal test includes 5.47 itself. The Tx data items are updated first, then
            // field text is prepared from them, and only then are all Word documents refreshed.
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion <= 5.47M) //版本没有超过5.47
            {
                //先更新Tx文件数据项
                TxFileUpdate_RalvaDexNormal.UpdateBidTx_5_47(prjFileInfo);
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                wordEditViewModel.WordEditBuss.PrepareWordFieldText(prjFileInfo);
                wordEditViewModel.UpdateAllWord();
            }
            // Each version string is paired with its own threshold: FJZBV5.11 runs below 5.52 and
            // FJZBV5.10 below 5.53, so FJZBV5.10 at 5.52 still runs while FJZBV5.11 at 5.52 does
            // not.
            if ((prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "FJZBV5.11" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 5.52m) ||
                (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "FJZBV5.10" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 5.53m))//版本没有超过5.5152
            {
                TxFileUpdate_RalvaDexNormal.UpdateBidTx_5_11_2(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
            // This block and the next are independent. With config FC0049V0.19 at 5.57, both 558
            // and 559 run in that order. At 5.58 only 559 runs. Only the second block refreshes
            // Word.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "FC0049V0.19" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 5.58m)
            {
                TxFileUpdate_RalvaDexNormal.UpdateBidTx_5_14_558(prjFileInfo);

            }
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "FC0049V0.19" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 5.59m)
            {
                TxFileUpdate_RalvaDexNormal.UpdateBidTx_5_14_559(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
        }

        /// <summary>
        /// 答疑后更新
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            // The checks below run in order and are not exclusive, so one Q&A update can apply
            // several upgrades one after another. Each upgrade except the 5.58 one is followed by
            // a full Word refresh.
            if ("FJZBV5.5".SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion.SortIdxCompare("FJZBV5.5",
                    true))
            {
                TxFileUpdate_RalvaDexNormal.UpdateBidTx_5_6(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
            if ("FJZBV5.10".SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion.SortIdxCompare("FJZBV5.11",
                    false))
            {
                TxFileUpdate_RalvaDexNormal.UpdateBidTx_5_11(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
            // Same version pairing as in AfterUpdate: FJZBV5.11 below 5.52, or FJZBV5.10 below
            // 5.53.
            if ((prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "FJZBV5.11" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 5.52m) ||
                (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "FJZBV5.10" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 5.53m))//版本没有超过5.5152
            {
                TxFileUpdate_RalvaDexNormal.UpdateBidTx_5_11_2(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
            // After the Tx data update, this block repeats the template synchronisation from
            // ImportTenderData with the same link rules and static caches. It then refreshes all
            // Word documents once, after every template has been switched.
            if ("FJZBV5.9".SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) && prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion.SortIdxCompare("FJZBV5.12",
                    false))
            {
                //先更新Tx文件数据项
                TxFileUpdate_RalvaDexNormal.UpdateBidTx_5_13(prjFileInfo);
                WordEditViewModel wordEditViewModel = ViewModelExtensions.GetVM<WordEditViewModel>();
                //执行修改XML
                //重新替换Word
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);


                // Templates are regrouped after the reload, so the links reflect the config as
                // UpdateBidTx_5_13 left it.
                foreach (var templateUrl in prjFileInfo.WordTemplateConfigList.GroupBy(c => c.TemplateUrl).Select(c => c.Key).ToList())
                {
                    Dictionary<string, string> linkFiles = new Dictionary<string, string>();
                    foreach (var c in prjFileInfo.WordTemplateConfigList.Where(c => c.TemplateUrl == templateUrl))
                    {
                        if (!string.IsNullOrEmpty(c.TemplateLinkId))
                        {
                            // The same Dictionary.Add rules apply here: a duplicate or null
                            // bookmark key throws and stops the remaining templates.
                            linkFiles.Add(c.TemplateBookmark ?? c.BookMark, prjFileInfo.BaseDir + c.TemplateUrl);
                        }
                        else if (!string.IsNullOrEmpty(c.TemplateLinkId2))
                        {
                            linkFiles.Add(c.TemplateBookmark2 ?? c.BookMark, prjFileInfo.BaseDir + c.TemplateUrl2);
                        }
                    }
                    wordEditViewModel.WordOperate.DynamicSwitchWord(prjFileInfo.BaseDir + templateUrl,
                        prjFileInfo.ValidateList, linkFiles, StaticObj.WordTextFieldValueCache,
                        StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache,
                        StaticObj.WordTableCache,
                        StaticObj.DiabledWordFields,
                        StaticObj.SyncCanEditWordFieldDict);
                }
                // The refresh runs once here, after every template is switched, rather than once
                // per template.
                wordEditViewModel.UpdateAllWord();
            }
            // Same independent pair as in AfterUpdate: below 5.58 both routines run, and only the
            // 559 block refreshes Word.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "FC0049V0.19" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 5.58m)
            {
                TxFileUpdate_RalvaDexNormal.UpdateBidTx_5_14_558(prjFileInfo);
            }
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "FC0049V0.19" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 5.59m)
            {
                TxFileUpdate_RalvaDexNormal.UpdateBidTx_5_14_559(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord();
            }
        }
        #endregion
    }
}
