/*
 * Migrates an already loaded bid project after its configuration update by applying version-gated
 * data patches one after another. Each block tests TemplateFileName and the UpdateVersionInfo
 * fields. It compares the decimal CurrentMustUpdateVersion or ConfigMustUpdateVersion directly,
 * and the version strings through FormatHelper.SortIdxCompare or exact equality. A block that
 * passes edits PrimaryEvaluateInfoList, SwbPrimaryEvaluateInfoList, TechArticlesList,
 * ProjectInfoList or ProjectTableList in place, or reloads them from the Bd elements under PrjInfo
 * through EvaluateInfoManager. It then pushes the result into Word with UpdateAllWord,
 * RoloadCurrentDocument or UpdateChapters. Most blocks are separate ifs, so several can run in one
 * call, and each sees the edits made before it.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Business.TxFileUpdate.RalvaDex;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class MainVmBuss_RalvaDex 
    {
        /// <summary>
        /// 配置文件更新后，一些数据调整的处理
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            #region 3.3.1之前布置一些文件的处理
            // The two branches apply the same kind of migration to THIRD.EBID and to every other
            // template, but at different thresholds: 3.11 and 3.23 for THIRD.EBID, 3.08 and 3.18
            // otherwise. Any template name that is not exactly "THIRD.EBID", PROJECT_2.EBID
            // included, takes the else branch.
            if (prjFileInfo.TemplateFileName == "THIRD.EBID")
            {
                // This is decimal equality, not a range, so it runs only for one exact
                // ConfigMustUpdateVersion. Decimal comparison ignores trailing zeros, so 3.110m
                // also matches while 3.12m does not.
                if(prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion == 3.11m)
                {
                    //3.11更新【资格条件对应索引】
                    TxFileUpdate_RalvaDex.UpdateTxZgys_3_11(prjFileInfo);
                    // Reloads the open document after the TxFileUpdate_RalvaDex call so the view
                    // shows what that call changed.
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).RoloadCurrentDocument();
                }
                //3.23 更新【当前更新版本<3.23】
                if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.23m)
                {
                    //技术响应文件编制
                    var tsEvaluateInfoList = prjFileInfo.PrimaryEvaluateInfoList;
                    // Walks the primary evaluation entries and edits them in place. Only entries
                    // whose PSYS is "清标" or "完整性" are touched; every other entry keeps its PSBZ.
                    // For example, a project whose CurrentMustUpdateVersion is 3.20 enters this
                    // loop, while one already at 3.23 does not.
                    foreach (var info in tsEvaluateInfoList)
                    {
                        if (info.PSYS == "清标")
                        {
                            // The EndsWith guard keeps the suffix from being appended a second
                            // time if this step runs again on a project whose version was not
                            // advanced.
                            if (!info.PSBZ.EndsWith("索引(可手动调整)"))
                            {
                                info.PSBZ += "索引(可手动调整)";
                            }
                        }
                        else if (info.PSYS== "完整性")
                        {
                            // The Contains check makes the rewrite idempotent: "验证{1}," becomes
                            // "验证{1}且{4}张数," once, and a PSBZ that already holds the new text is
                            // left alone. A PSBZ without the old fragment is also unchanged,
                            // because Replace finds nothing to replace.
                            if (!info.PSBZ.Contains("验证{1}且{4}张数,"))
                            {
                                info.PSBZ =info.PSBZ.Replace( "验证{1},","验证{1}且{4}张数,");
                            }
                        }
                    }
                    // Pushes the edited evaluation data into the Word documents. Like every
                    // UpdateAllWord call in this method, it passes true.
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }
            }

            else
            {
                //3.8更新：第7款项目投标文件初审表改为8
                if (prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion == 3.08m)
                {
                    // Follows the same pattern as the THIRD.EBID 3.11 step: it runs only for an
                    // exact ConfigMustUpdateVersion of 3.08, and the current document is then
                    // reloaded.
                    TxFileUpdate_RalvaDex.UpdateTx_3_08(prjFileInfo);
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).RoloadCurrentDocument();
                }
                //3.18 更新【当前更新版本<3.18】
                if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.18m)
                {
                    //技术响应文件编制
                    var tsEvaluateInfoList = prjFileInfo.PrimaryEvaluateInfoList;
                    // Applies the same PSBZ migration as the THIRD.EBID branch, gated below 3.18
                    // instead of 3.23. A non-THIRD.EBID project at 3.20 therefore skips it, while
                    // a THIRD.EBID project at 3.20 runs it.
                    foreach (var info in tsEvaluateInfoList)
                    {
                        if (info.PSYS == "清标")
                        {
                            if (!info.PSBZ.EndsWith("索引(可手动调整)"))
                            {
                                info.PSBZ += "索引(可手动调整)";
                            }
                        }
                        else if (info.PSYS== "完整性")
                        {
                            if (!info.PSBZ.Contains("验证{1}且{4}张数,"))
                            {
                                info.PSBZ =info.PSBZ.Replace( "验证{1},","验证{1}且{4}张数,");
                            }
                        }
                    }
                    // Refreshes Word whenever this step was entered, even if no entry had a
                    // matching PSYS.
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }
            }
            #endregion 3.3.1之前布置一些文件的处理

            #region 商务标里程碑
            // Both halves require SortIdxCompare("3.25", CurrentUpdateVersion) to hold, but they
            // cap CurrentMustUpdateVersion differently: up to 3.28 inclusive for THIRD.EBID and up
            // to 3.25 inclusive for PROJECT_2.EBID. A PROJECT_2.EBID project at 3.26 skips this
            // block while a THIRD.EBID project at 3.26 runs it. Any other template never runs it.
            if ((prjFileInfo.TemplateFileName == "THIRD.EBID" && FormatHelper.SortIdxCompare("3.25", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion) && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion <= 3.28m)
                || (prjFileInfo.TemplateFileName == "PROJECT_2.EBID" && FormatHelper.SortIdxCompare("3.25", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion) && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion <= 3.25m))
            {
                // Warns the user before the chapters are rewritten. The rest of the block runs
                // after the message in every case, because nothing here reads a result from it.
                MessageBoxService.Warning("当前项目投标文件由之前的版本生成，为避免数据错误，请重新生成当前项目的投标文件");

                // Fetches the Word view model once and reuses it for both UpdateChapters and the
                // closing UpdateAllWord.
                WordEditViewModel wordEditVM = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                List<WordUpdateInfo> wordUpdateInfoList = new List<WordUpdateInfo>();
                // Builds a single update descriptor. Only the chapter bookmark is taken from the
                // template located under the application's base directory and named by
                // TemplateFileName, and it is written into the project's BaseDir.
                wordUpdateInfoList.Add(new WordUpdateInfo()
                {
                    UpdateBookmarks = new List<string>() { Constants.BOOKMARK_CHAPTER },
                    SourcePath = AppDomain.CurrentDomain.BaseDirectory + "" + prjFileInfo.TemplateFileName + "",
                    TargetPath = prjFileInfo.BaseDir + "",
                });
                // UpdateTx_3_25 runs before UpdateChapters, so the chapter refresh works on the
                // project as that call left it.
                TxFileUpdate_RalvaDex.UpdateTx_3_25(prjFileInfo);
                wordEditVM.WordOperate.UpdateChapters(prjFileInfo.ValidateList, wordUpdateInfoList);

                // ToArray takes a snapshot so the loop can Remove the "技术评审内容" entry from the live
                // list without breaking the enumeration. The other two matches are edited in
                // place.
                foreach (var item in prjFileInfo.SwbPrimaryEvaluateInfoList.ToArray())
                {
                    if (item.Name == "响应文件初步评审")
                    {
                        item.TitleNum = "1-";
                    }
                    else if (item.Name == "技术评审内容")
                    {
                        prjFileInfo.SwbPrimaryEvaluateInfoList.Remove(item);
                    }
                    else if (item.Name == "投标文件完整性")
                    {
                        item.PSBZ = "检查社会信用代码是否一致";
                    }
                }
                // Only articles numbered exactly "3.1.9." or "3.2.6." change. Both get the same
                // Title, and "3.1.9." also has its Name and FileNodeNew reassigned.
                foreach (var item in prjFileInfo.TechArticlesList)
                {
                    if (item.TitleNum == "3.1.9.")
                    {
                        item.Title = "澄清记录表";
                        item.FileNodeNew = "";
                        item.Name = "QZ6.5.2 澄清记录表.docx";
                    }
                    else if (item.TitleNum == "3.2.6.")
                    {
                        item.Title = "澄清记录表";
                    }
                }

                // Looks up the "项目常量" table. A missing table, or one with null TabRows, skips this
                // edit without any message.
                var projectNumber1 = prjFileInfo.ProjectTableList.FirstOrDefault(t => t.Name == "项目常量");
                if (projectNumber1 != null && projectNumber1.TabRows != null)
                {
                    // The guard checks for a row with InnerId "communication", but the row edited
                    // is the one with InnerId "ReplyEmail". Both rows must exist for the edit to
                    // happen.
                    if (projectNumber1.TabRows.Any(t => t.InnerId == "communication"))
                    {
                        var tempProjectNumberInfo1 = projectNumber1.TabRows.FirstOrDefault(t => t.InnerId == "ReplyEmail");
                        if (tempProjectNumberInfo1 != null)
                        {
                            // Nested rows are matched by Key, and the hit is tested through its
                            // Value rather than itself. A miss must therefore produce an item
                            // whose Value is null, not a null item, or the test would throw.
                            var tempProjectNumberInfo2 = tempProjectNumberInfo1.TabRows.FirstOrDefault(t => t.Key == "投标人地址");
                            if (tempProjectNumberInfo2.Value != null)
                            {
                                tempProjectNumberInfo2.Value.Value = "财力资料*";
                            }
                        }
                    }
                }
                // Refreshes Word after all the in-memory edits of this block. It runs even when
                // none of the guarded edits found its target.
                wordEditVM.UpdateAllWord(true);
            }

            // Uses the same gate shape as the block above with higher caps: 3.32 for THIRD.EBID
            // and 3.28 for PROJECT_2.EBID. A project that qualified above also runs UpdateTx_3_28
            // immediately afterwards. A THIRD.EBID project at 3.30 skips the 3.25 block but runs
            // this one.
            if ((prjFileInfo.TemplateFileName == "THIRD.EBID" && FormatHelper.SortIdxCompare("3.25", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion) && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion <= 3.32m)
                || (prjFileInfo.TemplateFileName == "PROJECT_2.EBID" && FormatHelper.SortIdxCompare("3.25", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion) && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion <= 3.28m)
                )
            {
                TxFileUpdate_RalvaDex.UpdateTx_3_28(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).RoloadCurrentDocument();
            }

            // Here SortIdxCompare tests ConfigUpdateVersion against "3.30", with the arguments in
            // the opposite order from the 3.25 checks. The decimal caps are strict: below 3.33 for
            // THIRD.EBID and below 3.31 for PROJECT_2.EBID.
            if ((prjFileInfo.TemplateFileName == "THIRD.EBID" && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.30") && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.33m)
                || (prjFileInfo.TemplateFileName == "PROJECT_2.EBID" && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.30") && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.31m)
                )
            {
                // ToList snapshots every "BZSRemind8" item, so all items sharing that InnerId have
                // both Value and DefaultValue reassigned, not just the first.
                foreach (var item in prjFileInfo.ProjectInfoList.Where(t => t.InnerId == "BZSRemind8").ToList())
                {
                    item.Value = "";
                    item.DefaultValue = "";
                }
                foreach (var item in prjFileInfo.PrimaryEvaluateInfoList.ToArray())
                {
                    if (item.PSYS == "投标文件完整性")
                    {
                        // Replace rewrites every occurrence of "3.2.2. 复印件" in PSBZ to "3.2. 复印件",
                        // and entries without it stay as they were. Running the step again finds
                        // nothing left to replace.
                        item.PSBZ = item.PSBZ.Replace("3.2.2. 复印件", "3.2. 复印件");
                    }
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            if ((prjFileInfo.TemplateFileName == "THIRD.EBID" && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.30") && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.34m)
                || (prjFileInfo.TemplateFileName == "PROJECT_2.EBID" && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.30") && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.32m)
                )
            {
                // isUpdate records whether the nested row was actually rewritten, so Word is
                // refreshed only when something changed.
                bool isUpdate = false;
                var tablePr = prjFileInfo.ProjectTableList.FirstOrDefault(t => t.Name == "创建索引");
                if (tablePr != null && tablePr.TabRows != null)
                {
                    if (tablePr.TabRows.Any(t => t.InnerId == "鉴定意见"))
                    {
                        var proSPNumberInfo = tablePr.TabRows.FirstOrDefault(t => t.InnerId == "鉴定意见");
                        if (proSPNumberInfo != null)
                        {
                            // Unlike the 3.25 block, nested rows here are matched on Value.Key
                            // rather than Key. A miss must again show up as a null Value.
                            var ss = proSPNumberInfo.TabRows.FirstOrDefault(t => t.Value.Key == "财力资料和完工工程履历*");
                            if (ss.Value != null)
                            {
                                // Replaces the label "财力资料和完工工程履历*" with "财力资料*", the same text
                                // the 3.25 block writes.
                                ss.Value.Value = "财力资料*";
                                isUpdate = true;
                            }
                        }
                    }
                }
                if(isUpdate)
                {
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }
            }
            #endregion


            //当前更新版本为3.35时，重新加载初步评审办法
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "3.35")
            {
                // This is a plain string comparison on CurrentUpdateVersion, so "3.350" would not
                // match "3.35". The inner decimal cap then limits the reload to projects below
                // 3.50.
                if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.50m)
                {
                    // Reads the Bd children of PrjInfo from the loaded configuration. The
                    // null-conditional yields null when PrjInfo is absent, and the whole reload is
                    // then skipped.
                    XElement prjInfoDb = prjFileInfo.XElementConfig.Element("PrjInfo");
                    var cyInfoBdElements = prjInfoDb?.Elements("Bd");

                    if (cyInfoBdElements != null)
                    {
                        // Clear keeps the same collection instance, unlike later blocks that
                        // assign a new ThreadSafeObservableCollection. The list stays empty if no
                        // Bd element qualifies below.
                        prjFileInfo.PrimaryEvaluateInfoList.Clear();
                        // tsScore holds the Value of the first ProjectInfoList item with the given
                        // Id, or null when there is none. It is read once, before the loop.
                        var tsScore = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                        foreach (var item in cyInfoBdElements)
                        {
                            // Only Bd elements keyed "CyInfo" reload the list, from that element's
                            // Value attribute. LoadPrimaryEvaluateInfo is called once per such
                            // element, with no Clear between calls.
                            if (item.Attribute("Key")?.Value == "CyInfo" && tsScore != "")
                            {
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, FileVerification.Common.XmlHelper.GetXmlAttributeValue(item, "Value"));
                                // The post-processing below runs only if loading produced at least
                                // one entry.
                                if (prjFileInfo.PrimaryEvaluateInfoList != null && prjFileInfo.PrimaryEvaluateInfoList.Count > 0)
                                {
                                    // The four strings keep their initial values when typeInfo is
                                    // missing or its value satisfies none of the branch tests.
                                    string psbz = "";
                                    string fileNode = "";
                                    string checkType = "";
                                    string formatValue = "";
                                    // The branches below choose one set of four ProjectInfoList
                                    // values according to typeValue. The first branch whose test
                                    // holds wins, and the rest are skipped.
                                    var typeInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Id == "");
                                    if (typeInfo != null)
                                    {
                                        var typeValue = typeInfo.Value;
                                        if (typeValue == "" || typeValue == "" || typeValue == "")
                                        {
                                            psbz = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                            fileNode = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                            checkType = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                            formatValue = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                        }
                                        else if (typeValue == "" || typeValue == "" || typeValue == "")
                                        {
                                            psbz = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                            fileNode = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                            checkType = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                            formatValue = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                        }
                                        else if (typeValue == "" || typeValue == "" || typeValue == "")
                                        {
                                            psbz = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                            fileNode = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                            checkType = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                            formatValue = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                        }
                                        else if (typeValue == "" || typeValue == "" || typeValue == "")
                                        {
                                            psbz = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                            fileNode = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                            checkType = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                            formatValue = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                                        }
                                    }
                                    // The matching entry receives psbz and fileNode. If no entry
                                    // matches, the selected values are simply not used.
                                    var fileCheckInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                                    if (fileCheckInfo != null)
                                    {
                                        fileCheckInfo.PSBZ = psbz;
                                        fileCheckInfo.FileNodeNew = fileNode;
                                    }
                                    var formatInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                                    if (formatInfo != null)
                                    {
                                        // The format text comes from a child of the same Bd
                                        // element, and string.Format throws if it is null.
                                        // Placeholders {0} to {3} receive Constants.WORD_CHECK or
                                        // Constants.WORD_UNCHECK according to checkType, and {4}
                                        // receives formatValue.
                                        string format = item.Elements("").Where(t => t.Attribute("Key")?.Value == "").Select(t => t.Attribute("Value")?.Value).FirstOrDefault();
                                        formatInfo.PSBZ = string.Format(format,
                                            checkType == "" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                            checkType == "" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                            checkType == "" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                            checkType == "" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                            formatValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Both SortIdxCompare calls pass isEqualreturnTrue: false. The first takes
            // ConfigUpdateVersion as its first argument, the second takes CurrentUpdateVersion as
            // its second.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.35", isEqualreturnTrue: false)
                && FormatHelper.SortIdxCompare("", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, isEqualreturnTrue: false))
            {
                // Uses the same Bd lookup as above. tsScore is read once before the loops and is
                // not re-read after the edits.
                XElement prjInfoDb = prjFileInfo.XElementConfig.Element("PrjInfo");
                var cyInfoBdElements = prjInfoDb?.Elements("Bd");
                var tsScore = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                if (cyInfoBdElements != null)
                {
                    // Makes two passes over the same Bd elements. The first edits an existing
                    // entry for "CyInfo"; the second removes and inserts entries for "SwbCyInfo".
                    // Their tsScore tests are complementary, so for a given tsScore at most one
                    // pass acts.
                    foreach (var item in cyInfoBdElements)
                    {
                        if (item.Attribute("Key")?.Value == "CyInfo" && tsScore != "")
                        {
                            var evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                            if (evaluateInfo != null)
                            {
                                evaluateInfo.PSBZ = "";
                            }
                        }
                    }
                    foreach (var item in cyInfoBdElements)
                    {
                        if (item.Attribute("Key")?.Value == "SwbCyInfo" && tsScore == "")
                        {
                            // Each FirstOrDefault lookup removes at most one match, so the two
                            // lookups together remove at most two entries.
                            var removeInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                            if (removeInfo != null)
                            {
                                prjFileInfo.PrimaryEvaluateInfoList.Remove(removeInfo);
                            }
                            removeInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                            if (removeInfo != null)
                            {
                                prjFileInfo.PrimaryEvaluateInfoList.Remove(removeInfo);
                            }
                            // The new entry is created at Level 1 and enabled.
                            var newInfo = new PrimaryEvaluateInfo()
                            {
                                Idx = "",
                                Level = 1,
                                TitleNum = "",
                                Content = "",
                                PSFF = "",
                                PSYS = "",
                                PSBZ = "",
                                IsEnabled = true,
                            };
                            // Insert at index 26 makes the new entry the 27th item. The list must
                            // already hold at least 26 entries, or Insert throws
                            // ArgumentOutOfRangeException. One entry is inserted for each
                            // qualifying "SwbCyInfo" element.
                            prjFileInfo.PrimaryEvaluateInfoList.Insert(26, newInfo);
                        }
                    }
                }
            }

            // Combines an exact string match on ConfigUpdateVersion with a strict decimal cap of
            // 3.60. Which pair of entries is rewritten depends on the ProjectInfoList test below.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.60m)
            {
                // Compares the first item's Value. When no item has that Id, FirstOrDefault yields
                // null, the comparison is false, and the else branch runs.
                if (prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault() == "")
                {
                    var evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        evaluateInfo.PSYS = "";
                        evaluateInfo.PSBZ = "";
                    }
                    evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        evaluateInfo.PSYS = "";
                        evaluateInfo.PSBZ = "";
                    }
                }
                else
                {
                    var evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        evaluateInfo.PSYS = "";
                        evaluateInfo.PSBZ = "";
                        evaluateInfo.FileNodeNew = "";
                    }
                    evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        evaluateInfo.PSYS = "";
                        // PSBZ is built from two parts joined by Environment.NewLine, giving a
                        // two-line text.
                        evaluateInfo.PSBZ = "" + Environment.NewLine + "";
                    }
                }
            }

            // Unlike the previous block, this one has no CurrentMustUpdateVersion cap. It calls
            // UpdateAllWord whenever the version matches, even if neither entry was found.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "")
            {
                var evaluateInfo1 = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                if (evaluateInfo1 != null)
                {
                    evaluateInfo1.PSYS = "";
                    evaluateInfo1.PSBZ = "";
                }
                var evaluateInfo2 = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                if (evaluateInfo2 != null)
                {
                    evaluateInfo2.PSYS = "";
                    evaluateInfo2.PSBZ = "";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            // The same ProjectInfoList test as the 3.60 block chooses between one edit and six
            // edits, and UpdateAllWord runs in both cases.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == ""
                && FormatHelper.SortIdxCompare("", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, isEqualreturnTrue: false))
            {
                if (prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault() == "")
                {
                    var evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        evaluateInfo.PSBZ = "";
                    }
                }
                else
                {
                    var evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        evaluateInfo.PSBZ = "";
                    }
                    evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        evaluateInfo.PSBZ = "";
                    }
                    evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        evaluateInfo.PSBZ = "";
                    }
                    evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        evaluateInfo.PSBZ = "";
                    }
                    evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    // This lookup changes both TitleNum and PSBZ; the next one changes only
                    // TitleNum.
                    if (evaluateInfo != null)
                    {
                        evaluateInfo.TitleNum = "";
                        evaluateInfo.PSBZ = "";
                    }
                    evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        evaluateInfo.TitleNum = "";
                    }
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            // Reassigns two ProjectInfoList values before calling UpdateEvaluateInfoByProject, so
            // that call sees the new values. Word is refreshed after it.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "", isEqualreturnTrue: false)
                && FormatHelper.SortIdxCompare("", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, isEqualreturnTrue: false))
            {
                var projectInfo1 = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Id == "");
                if (projectInfo1 != null)
                {
                    projectInfo1.Value = "";
                }
                var projectInfo2 = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Id == "");
                if (projectInfo2 != null)
                {
                    projectInfo2.Value = "";
                }
                UpdateEvaluateInfoByProject(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "", isEqualreturnTrue: false)
                && FormatHelper.SortIdxCompare("", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, isEqualreturnTrue: false))
            {
                // Only the first tech article with that TitleNum is changed, with both Name and
                // FileNodeNew reassigned.
                var techArticle = prjFileInfo.TechArticlesList.FirstOrDefault(t => t.TitleNum == "");
                if (techArticle != null)
                {
                    techArticle.Name = "";
                    techArticle.FileNodeNew = "";
                }
                var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Id == "");
                // The Value is overwritten only when it equals the expected current text; any
                // other current value is kept.
                if (projectInfo != null && projectInfo.Value == "")
                {
                    projectInfo.Value = "";
                }
                ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
            }

            // SortIdxCompare is called here without the isEqualreturnTrue argument. The block
            // changes at most one value and triggers no Word refresh.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, ""))
            {
                var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Id == "");
                if (projectInfo != null && projectInfo.Value == "")
                {
                    projectInfo.Value = "";
                }
            }

            // Combines the string check with a strict cap of 3.74. Word is refreshed only if at
            // least one of the two entries was found.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "")
                && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.74m)
            {
                bool isUpdate = false;
                var evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                if (evaluateInfo != null)
                {
                    evaluateInfo.TitleNum = "";
                    isUpdate = true;
                }
                evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                if (evaluateInfo != null)
                {
                    evaluateInfo.TitleNum = "";
                    isUpdate = true;
                }
                if (isUpdate)
                {
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }
            }

            // Each qualifying Bd element assigns a fresh PrimaryEvaluateInfoList before loading.
            // Entries loaded for an earlier match are therefore not carried into the new
            // collection.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "", isEqualreturnTrue: false)
                && FormatHelper.SortIdxCompare("", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, isEqualreturnTrue: false))
            {
                XElement prjInfoDb = prjFileInfo.XElementConfig.Element("PrjInfo");
                var cyInfoBdElements = prjInfoDb?.Elements("Bd");
                var tsScore = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                if (cyInfoBdElements != null)
                {
                    foreach (var item in cyInfoBdElements)
                    {
                        if (item.Attribute("Key")?.Value == "CyInfo" && tsScore != "")
                        {
                            prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, item.Attribute("Value")?.Value);
                        }
                        else if (item.Attribute("Key")?.Value == "SwbCyInfo" && tsScore == "")
                        {
                            prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, item.Attribute("Value")?.Value);
                        }
                        // This is a separate if rather than part of the else-if chain above, so it
                        // is tested for every element regardless of the earlier branches.
                        if (item.Attribute("Key")?.Value == "" && tsScore == "")
                        {
                            prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, item.Attribute("Value")?.Value);
                        }
                    }
                    // Refreshes Word whenever Bd elements exist, even if none of them qualified.
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }
            }

            // This if and the else-if further down are exclusive: the exact ConfigUpdateVersion
            // match below is tested only when this condition fails.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "")
                && FormatHelper.SortIdxCompare("", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, isEqualreturnTrue: false))
            {
                // Both values are replaced only when they still hold the expected old text; any
                // other value is kept.
                var projectInfo1 = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").FirstOrDefault();
                if (projectInfo1 != null && projectInfo1.Value == "")
                {
                    projectInfo1.Value = "";
                }
                var projectInfo2 = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").FirstOrDefault();
                if (projectInfo2 != null && projectInfo2.Value == "")
                {
                    projectInfo2.Value = "";
                }

                // Loads a configuration file from the project's BaseDir. XElement.Load throws if
                // the file is missing or not well-formed, which ends this method at that point.
                XElement prjConfig = XElement.Load(Path.Combine(prjFileInfo.BaseDir, ""));
                var projectInfo3 = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").FirstOrDefault();
                if (projectInfo3 != null)
                {
                    // Builds the XPath around the item's Id. A missing element yields null, and
                    // configValue then stays null.
                    var configElement = prjConfig.XPathSelectElement("" + projectInfo3.Id + "");
                    string configValue = configElement == null ? null : FileVerification.Common.XmlHelper.GetXmlAttributeValue(configElement, "");
                    // The Value is chosen by whether the configured attribute contains the marker
                    // text. A null or empty configValue takes the else branch.
                    if (!string.IsNullOrEmpty(configValue) && configValue.Contains(""))
                    {
                        projectInfo3.Value = "";
                    }
                    else
                    {
                        projectInfo3.Value = "";
                    }
                }
                var projectInfo4 = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").FirstOrDefault();
                if (projectInfo4 != null)
                {
                    var configElement = prjConfig.XPathSelectElement("" + projectInfo4.Id + "");
                    string configValue = configElement == null ? null : FileVerification.Common.XmlHelper.GetXmlAttributeValue(configElement, "");
                    if (!string.IsNullOrEmpty(configValue) && configValue.Contains(""))
                    {
                        projectInfo4.Value = "";
                    }
                    else
                    {
                        projectInfo4.Value = "";
                    }
                }

                XElement prjInfoDb = prjFileInfo.XElementConfig.Element("PrjInfo");
                var cyInfoBdElements = prjInfoDb?.Elements("Bd");
                var scoreInfo = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").FirstOrDefault();
                if (scoreInfo != null)
                {
                    // The Contains tests run in order and the first match wins. scoreInfo.Value
                    // must be non-null here, or Contains throws NullReferenceException.
                    if (scoreInfo.Value.Contains(""))
                    {
                        scoreInfo.Value = "";
                    }
                    else if (scoreInfo.Value.Contains(""))
                    {
                        scoreInfo.Value = "";
                    }
                    else if (scoreInfo.Value.Contains(""))
                    {
                        scoreInfo.Value = "";
                    }
                    // tsScore is read after the rewrite above, so the key comparisons below use
                    // the rewritten value.
                    string tsScore = scoreInfo.Value;
                    // swbScore decides which "CySPInfo_" key is loaded below. When tsScore
                    // satisfies neither branch, swbScore keeps its initial value.
                    string swbScore = "";
                    if (tsScore == "")
                    {
                        swbScore = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                    }
                    else if (tsScore == "")
                    {
                        swbScore = prjFileInfo.ProjectInfoList.Where(t => t.Id == "").Select(t => t.Value).FirstOrDefault();
                    }

                    if (cyInfoBdElements != null)
                    {
                        // All four lists are cleared before the reload. A list whose Bd key does
                        // not appear stays empty afterwards.
                        prjFileInfo.TechArticlesList.Clear();
                        prjFileInfo.TechArticlesListSwb.Clear();
                        prjFileInfo.PrimaryEvaluateInfoList.Clear();
                        prjFileInfo.SwbPrimaryEvaluateInfoList.Clear();
                        // Each Bd element reaches at most one loader, chosen by its Key attribute,
                        // and the first matching branch wins. "CySPInfo" loads the tech list,
                        // "CySPInfo_" plus swbScore loads the Swb tech list, and the remaining
                        // keys load the primary or Swb primary lists. With swbScore "X", for
                        // example, the key "CySPInfo_X" loads into TechArticlesListSwb.
                        foreach (var item in cyInfoBdElements)
                        {
                            var key = item.Attribute("Key")?.Value;
                            if (key == "CySPInfo")
                            {
                                EvaluateInfoManager.LoadTechEvaluateInfo(prjFileInfo, FileVerification.Common.XmlHelper.GetXmlAttributeValue(item, "Value"));
                            }
                            else if (key == "CySPInfo_" + swbScore)
                            {
                                EvaluateInfoManager.LoadTechSwbEvaluateInfo(prjFileInfo, FileVerification.Common.XmlHelper.GetXmlAttributeValue(item, "Value"));
                            }
                            else if (key == "CyInfo" && tsScore != "" && tsScore != "")
                            {
                                // Each primary load starts from a new collection, so a later
                                // qualifying element replaces the list filled by an earlier one.
                                prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, item.Attribute("Value")?.Value);
                            }
                            else if (key == "SwbCyInfo" && (tsScore == "" || tsScore == ""))
                            {
                                prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, item.Attribute("Value")?.Value);
                            }
                            else if ((key == "" && tsScore == "") || (key == "" && tsScore == ""))
                            {
                                prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, item.Attribute("Value")?.Value);
                            }
                            else if (key == "")
                            {
                                // The Swb primary list is also replaced rather than appended to,
                                // for the same reason.
                                prjFileInfo.SwbPrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                                EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(prjFileInfo, item.Attribute("Value")?.Value);
                            }
                        }

                        // Fetches the Word view model once for the document switches and the final
                        // refresh.
                        WordEditViewModel wordEditVM = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                        // The template configuration is reloaded first, so the grouping below
                        // works on the current template entries.
                        ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                        // GroupBy on TemplateUrl visits each distinct template path once, in order
                        // of first appearance.
                        foreach (var wordPath in prjFileInfo.WordTemplateConfigList.GroupBy(t => t.TemplateUrl).Select(g => g.Key).ToList())
                        {
                            // The link map is rebuilt for every path from all linked templates,
                            // not only those of the current path. Dictionary.Add throws
                            // ArgumentException if two linked templates resolve to the same
                            // bookmark.
                            var linkTemplates = new Dictionary<string, string>();
                            foreach (var templateInfo in prjFileInfo.WordTemplateConfigList.Where(t => !string.IsNullOrEmpty(t.TemplateLinkId) || !string.IsNullOrEmpty(t.TemplateLinkId2)))
                            {
                                if (!string.IsNullOrEmpty(templateInfo.TemplateLinkId))
                                {
                                    // TemplateLinkId takes precedence over TemplateLinkId2. The ??
                                    // operator falls back to BookMark only when TemplateBookmark
                                    // is null, not when it is empty. The path is BaseDir
                                    // concatenated directly with the URL, with no separator added.
                                    linkTemplates.Add(templateInfo.TemplateBookmark ?? templateInfo.BookMark, prjFileInfo.BaseDir + templateInfo.TemplateUrl);
                                }
                                else if (!string.IsNullOrEmpty(templateInfo.TemplateLinkId2))
                                {
                                    // The second link pair is used only when TemplateLinkId is
                                    // null or empty.
                                    linkTemplates.Add(templateInfo.TemplateBookmark2 ?? templateInfo.BookMark, prjFileInfo.BaseDir + templateInfo.TemplateUrl2);
                                }
                            }
                            // Switches the document at BaseDir plus wordPath, passing the
                            // validation list, the link map and the shared StaticObj caches.
                            wordEditVM.WordOperate.DynamicSwitchWord(prjFileInfo.BaseDir + wordPath, prjFileInfo.ValidateList, linkTemplates,
                                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache,
                                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordCheckBoxValueCache,
                                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldEmptyValueCache,
                                FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache,
                                FileVerification.WPF.ViewModelBase.Common.StaticObj.DiabledWordFields,
                                FileVerification.WPF.ViewModelBase.Common.StaticObj.SyncCanEditWordFieldDict,
                                false, false, null);
                        }
                        // Editable bookmarks are reloaded only after every document has been
                        // switched, and Word is refreshed last.
                        wordEditVM.ReloadCanEditBookmarks();
                        wordEditVM.UpdateAllWord(true);
                    }
                }
            }
            else if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "")
            {
                // The steps at 3.84, 3.87 and 3.90 are independent ifs, so a project below 3.84
                // runs all three, in that order.
                if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.84m)
                {
                    var evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        evaluateInfo.FileNodeNew = "";
                    }
                    evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        // The value is read from XElementConfig through XPath. PSBZ changes only
                        // when a non-empty attribute value is found; otherwise the old text stays.
                        var configElement = prjFileInfo.XElementConfig.XPathSelectElement("");
                        string configValue = configElement == null ? null : FileVerification.Common.XmlHelper.GetXmlAttributeValue(configElement, "");
                        if (!string.IsNullOrEmpty(configValue))
                        {
                            evaluateInfo.PSBZ = configValue;
                        }
                    }
                    evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.Name == "");
                    if (evaluateInfo != null)
                    {
                        var configElement = prjFileInfo.XElementConfig.XPathSelectElement("");
                        string configValue = configElement == null ? null : FileVerification.Common.XmlHelper.GetXmlAttributeValue(configElement, "");
                        if (!string.IsNullOrEmpty(configValue))
                        {
                            evaluateInfo.PSBZ = configValue;
                        }
                    }
                    // ToList snapshots the matches, so every tech article with that TitleNum gets
                    // the same FileNodeNew.
                    foreach (var item in prjFileInfo.TechArticlesList.Where(t => t.TitleNum == "").ToList())
                    {
                        item.FileNodeNew = "";
                    }
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }
                if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.87m)
                {
                    var techArticle = prjFileInfo.TechArticlesList.Where(t => t.TitleNum == "").FirstOrDefault();
                    if (techArticle != null)
                    {
                        techArticle.FileNodeNew = "";
                    }
                    techArticle = prjFileInfo.TechArticlesList.Where(t => t.TitleNum == "").FirstOrDefault();
                    if (techArticle != null)
                    {
                        techArticle.FileNodeNew = "";
                    }
                    ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                }
                if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.90m)
                {
                    // The null-conditional makes a missing item yield null, which equals no string
                    // literal, so nothing happens in that case.
                    if (prjFileInfo.ProjectInfoList.Where(t => t.Id == "").FirstOrDefault()?.Value == "")
                    {
                        var evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.Where(t => t.Name == "").FirstOrDefault();
                        if (evaluateInfo != null)
                        {
                            // The renumbering and the Word refresh below happen only when this
                            // entry was found and removed.
                            prjFileInfo.PrimaryEvaluateInfoList.Remove(evaluateInfo);
                            evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.Where(t => t.Name == "").FirstOrDefault();
                            if (evaluateInfo != null)
                            {
                                evaluateInfo.TitleNum = "";
                            }
                            evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.Where(t => t.Name == "").FirstOrDefault();
                            if (evaluateInfo != null)
                            {
                                evaluateInfo.TitleNum = "";
                            }
                            evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.Where(t => t.Name == "").FirstOrDefault();
                            if (evaluateInfo != null)
                            {
                                evaluateInfo.TitleNum = "";
                            }
                            evaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.Where(t => t.Name == "").FirstOrDefault();
                            if (evaluateInfo != null)
                            {
                                evaluateInfo.TitleNum = "";
                            }
                            ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                        }
                    }
                }
            }

            // Watch the argument order: CurrentUpdateVersion is the second argument of the first
            // test, and ConfigUpdateVersion the first argument of the second.
            if (FormatHelper.SortIdxCompare("", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, isEqualreturnTrue: false)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "", isEqualreturnTrue: false))
            {
                var projectInfo1 = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Id == "");
                if (projectInfo1 != null)
                {
                    projectInfo1.Value = "";
                }
                var projectInfo2 = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Id == "");
                if (projectInfo2 != null)
                {
                    // The second item is only made visible; its Value is left untouched.
                    projectInfo2.IsHide = false;
                }
                // The warning is shown before the chapters are replaced, as in the 3.25 block.
                MessageBoxService.Warning("");

                WordEditViewModel wordEditVM = ViewModelExtensions.GetVM<WordEditViewModel>(false);
                List<WordUpdateInfo> wordUpdateInfoList = new List<WordUpdateInfo>();
                // Builds the same single chapter-bookmark descriptor as the 3.25 block, from the
                // application's template into the project's BaseDir.
                wordUpdateInfoList.Add(new WordUpdateInfo()
                {
                    UpdateBookmarks = new List<string>() { Constants.BOOKMARK_CHAPTER },
                    SourcePath = AppDomain.CurrentDomain.BaseDirectory + "" + prjFileInfo.TemplateFileName + "",
                    TargetPath = prjFileInfo.BaseDir + "",
                });
                wordEditVM.WordOperate.UpdateChapters(prjFileInfo.ValidateList, wordUpdateInfoList);

                // Only projects below 3.92 get the FileNodeNew rewrite, which is applied across
                // all four lists.
                if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.92m)
                {
                    bool isUpdate = false;
                    // Where filters out null FileNodeNew values before calling Contains, so
                    // entries without a node are skipped. isUpdate becomes true at the first
                    // rewrite.
                    foreach (var item in prjFileInfo.PrimaryEvaluateInfoList.Where(t => t.FileNodeNew != null && t.FileNodeNew.Contains("")))
                    {
                        isUpdate = true;
                        item.FileNodeNew = item.FileNodeNew.Replace("", "");
                    }
                    foreach (var item in prjFileInfo.SwbPrimaryEvaluateInfoList.Where(t => t.FileNodeNew != null && t.FileNodeNew.Contains("")))
                    {
                        isUpdate = true;
                        item.FileNodeNew = item.FileNodeNew.Replace("", "");
                    }
                    foreach (var item in prjFileInfo.TechArticlesList.Where(t => t.FileNodeNew != null && t.FileNodeNew.Contains("")))
                    {
                        isUpdate = true;
                        item.FileNodeNew = item.FileNodeNew.Replace("", "");
                    }
                    foreach (var item in prjFileInfo.TechArticlesListSwb.Where(t => t.FileNodeNew != null && t.FileNodeNew.Contains("")))
                    {
                        isUpdate = true;
                        item.FileNodeNew = item.FileNodeNew.Replace("", "");
                    }
                    // Word is refreshed only when at least one FileNodeNew was rewritten;
                    // UpdateChapters above has already run either way.
                    if (isUpdate)
                    {
                        ViewModelExtensions.GetVM<WordEditViewModel>(false).UpdateAllWord(true);
                    }
                }
            }
        }
    }
}
