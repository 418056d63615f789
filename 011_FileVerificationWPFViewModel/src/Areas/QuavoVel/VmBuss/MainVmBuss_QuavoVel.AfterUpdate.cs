/*
 * Applies one-off data migrations to a bidder project after its file package has been updated.
 * Each block compares the version values in prjFileInfo.UpdateVersionInfo against fixed thresholds
 * and, when they match, rewrites evaluation entries, project info values, tech articles or table
 * cells in place. The blocks run top to bottom and several can fire on one call, so later blocks
 * see the edits of earlier ones. Most blocks end with UpdateAllWord(true) on the WordEditViewModel
 * so the open Word documents reflect the changed data. The last two blocks can also clear and
 * reload the evaluation and article lists from the XElementConfig Item nodes, rebuild the data XML
 * and switch each template section's Word file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class MainVmBuss_QuavoVel : MainVmBussBase
    {
        /// <summary>
        /// Runs every version-gated migration in sequence against the same BidderFileInfo; nothing
        /// is returned and all effects are mutations of prjFileInfo, its Word documents and the
        /// shared StaticObj caches. NoInlining makes the JIT keep this method as its own frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AfterUpdate(BidderFileInfo prjFileInfo)
        {
            // CurrentMustUpdateVersion is a decimal compared to a literal, so for example 3.90
            // enters this block while 3.93 or higher skips it.
            if (prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 3.93M)
            {
                foreach (var primaryEvaluateInfo in prjFileInfo.PrimaryEvaluateInfoList)
                {
                    // The EndsWith guard makes the append idempotent: a second run finds the
                    // suffix already present and leaves PSBZ alone.
                    if (primaryEvaluateInfo.PSYS == "软性指标" && !primaryEvaluateInfo.PSBZ.EndsWith("见《商务条款偏差表》"))
                    {
                        primaryEvaluateInfo.PSBZ = primaryEvaluateInfo.PSBZ + "见《商务条款偏差表》";
                    }
                    else if (primaryEvaluateInfo.PSYS == "资格性" && !primaryEvaluateInfo.PSBZ.Contains("承诺函审查"))
                    {
                        // Guarded by Contains on the replacement text, so an already migrated
                        // entry is skipped; if the searched text is absent, Replace returns PSBZ
                        // unchanged.
                        primaryEvaluateInfo.PSBZ = primaryEvaluateInfo.PSBZ.Replace("营业执照合法性审查", "承诺函审查");
                    }
                }

                // Refreshes all Word documents once, after every entry has been edited, rather
                // than per entry.
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            // CurrentUpdateVersion is compared as an exact string, so only the literal "0"
            // qualifies, while the decimal ConfigMustUpdateVersion must be at or below 3.98.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "0" && prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion <= 3.98M)
            {
                // The warning is raised before the chapter update runs.
                MessageBoxService.Warning("新文件包更新章节信息，请联系官方人员索取《模板更新包》替换三级编目模板文件。");
                var vmWordEdit = ViewModelExtensions.GetVM<WordEditViewModel>();
                var updateInfoList = new List<WordUpdateInfo>()
                {
                    new WordUpdateInfo()
                    {
                        // The single update entry uses the AllNodeTypeKey bookmark. It copies from
                        // the application's updates folder, named by TemplateFileName plus a fixed
                        // suffix, into the project's catalogue document. BaseDir is concatenated
                        // directly, so it must already end with a separator.
                        UpdateBookmarks = new List<string>() { WordRippleManager.Instance.AllNodeTypeKey },
                        SourcePath = AppDomain.CurrentDomain.BaseDirectory + @"updates\" + prjFileInfo.TemplateFileName +
                                     "模板文件.doc",
                        TargetPath = prjFileInfo.BaseDir + "三级编目.doc"
                    }
                };
                vmWordEdit.WordOperate.UpdateChapters(prjFileInfo.ValidateList, updateInfoList);
                // Enumerating a ToArray snapshot lets Remove run inside the loop without altering
                // the collection being enumerated, which would otherwise stop the enumerator with
                // an exception.
                foreach (var swbEval in prjFileInfo.SwbPrimaryEvaluateInfoList.ToArray())
                {
                    if (swbEval.Name == "业绩审查")
                    {
                        swbEval.TitleNum = "5.3.2";
                    }
                    else if (swbEval.Name == "资格证明文件")
                    {
                        prjFileInfo.SwbPrimaryEvaluateInfoList.Remove(swbEval);
                    }
                    else if (swbEval.Name == "企业财务状况")
                    {
                        swbEval.PSBZ = "财务管理制度";
                    }
                }

                // Articles are matched by TitleNum. Both numbers get the same Title, but only the
                // first also gets a new FileNodeNew and Name.
                foreach (var techArt in prjFileInfo.TechArticlesList)
                {
                    if (techArt.TitleNum == "5.3.3.1")
                    {
                        techArt.Title = "主要设备";
                        techArt.FileNodeNew = "jswb_zysb";
                        techArt.Name = "主要试验检测设备";
                    }
                    else if (techArt.TitleNum == "5.3.3.8")
                    {
                        techArt.Title = "主要设备";
                    }
                }
                // Walks table code JZXSL, then its row with TableCode JZXSL_JZJNYSLB, then that
                // row's cell with Key "0", and sets the cell value to "2". A missing table, a null
                // TabRows or a missing row stops the walk silently.
                var prjTable = prjFileInfo.ProjectTableList.FirstOrDefault(t => t.Code == "JZXSL");
                if (prjTable != null && prjTable.TabRows != null)
                {
                    if (prjTable.TabRows.Any(t => t.TableCode == "JZXSL_JZJNYSLB"))
                    {
                        var rowInfo = prjTable.TabRows.FirstOrDefault(t => t.TableCode == "JZXSL_JZJNYSLB");
                        if (rowInfo != null)
                        {
                            var cellInfo = rowInfo.TabRows.FirstOrDefault(t => t.Key == "0");
                            cellInfo.Value.Value = "2";
                        }
                    }
                }
                // A single refresh covers the chapter update, the evaluation, article and table
                // edits made above.
                vmWordEdit.UpdateAllWord(true);
            }

            // Both conditions must hold: the FormatHelper.SortIdxCompare check of "03.97" against
            // ConfigUpdateVersion, and CurrentMustUpdateVersion below 4.00.
            if (FormatHelper.SortIdxCompare("03.97", prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, true) &&
                prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.00M)
            {
                // Uses Where, not FirstOrDefault, so every project info entry named __ZZJDJ__ is
                // changed, and both its Value and DefaultValue become OTHER.
                foreach (var projectNumberInfo in
                         prjFileInfo.ProjectInfoList.Where(t => t.Name == "__ZZJDJ__").ToList())
                {
                    projectNumberInfo.Value = "OTHER";
                    projectNumberInfo.DefaultValue = "OTHER";
                }

                foreach (var primaryEvaluateInfo in prjFileInfo.PrimaryEvaluateInfoList.ToArray())
                {
                    if (primaryEvaluateInfo.PSYS == "财务管理制度")
                    {
                        // The replacement text does not contain the searched text as one run of
                        // characters, so a second pass finds nothing to replace.
                        primaryEvaluateInfo.PSBZ = primaryEvaluateInfo.PSBZ.Replace("财务制度", "财务管理制度");
                    }
                }

                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }


            // Needs CurrentUpdateVersion to equal "3.97" exactly. Entries are matched on Idx here,
            // not on Name as in the earlier business-level loop.
            if (prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion == "3.97" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.09M)
            {
                foreach (var swbEval in prjFileInfo.SwbPrimaryEvaluateInfoList)
                {
                    if (swbEval.Idx == "预算报名表")
                    {
                        swbEval.TitleNum = "1.3.4";
                        swbEval.PSYS = "预算包封页";
                    }
                }
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            // No UpdateAllWord call follows this block or the next one, so their text edits reach
            // the documents only through a later refresh.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "0" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.11M)
            {
                // The branch follows the HT_BGGSDH value. If no entry has that name, the
                // Select/FirstOrDefault chain yields null, which is not "OTHER", so the else
                // branch runs.
                if (prjFileInfo.ProjectInfoList
                        .Where(t => t.Name == "HT_BGGSDH")
                        .Select(t => t.Value).FirstOrDefault() == "OTHER")
                {
                    // Both branches rename PSYS values, and the next block looks entries up by the
                    // new names. This block therefore has to run before that one for the second
                    // rewrite to find its targets.
                    var evalInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.PSYS == "现金购买");
                    if (evalInfo != null)
                    {
                        evalInfo.PSYS = "现金";
                        evalInfo.PSBZ = "签订购销合同前预付工程款提供工程质量担保金";
                    }
                    // evalInfo is reused for the second lookup; each lookup takes only the first
                    // entry with that PSYS and skips silently when none exists.
                    evalInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.PSYS == "市政管理承诺");
                    if (evalInfo != null)
                    {
                        evalInfo.PSYS = "预付款";
                        evalInfo.PSBZ = "工程量清单计价中已对预收工程款、履约待遇金、保函收取及质量保证金等提出明确要求";
                    }
                }
                else
                {
                    var evalInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.PSYS == "市政管理承诺");
                    if (evalInfo != null)
                    {
                        evalInfo.PSYS = "现金";
                        evalInfo.PSBZ = "签订购销合同前预付工程款提供工程质量担保金";
                        // Only this branch clears FileNodeNew; the OTHER branch leaves it as it
                        // was.
                        evalInfo.FileNodeNew = "";
                    }
                    evalInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.PSYS == "保函购买");
                    if (evalInfo != null)
                    {
                        evalInfo.PSYS = "预付款";
                        evalInfo.PSBZ = "工程量清单计价中已对预收工程款、履约待遇金、保函收取及质量保证金等提出明确要求" + Environment.NewLine + "本项目附有分期预付工程款工程量清单计价表";
                    }
                }
            }

            // Runs when ConfigUpdateVersion equals "3.98" and the SortIdxCompare check against
            // CurrentUpdateVersion holds. It uses the same HT_BGGSDH split as the block above.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "3.98" && FormatHelper.SortIdxCompare("3.98", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion))
            {
                if (prjFileInfo.ProjectInfoList
                        .Where(t => t.Name == "HT_BGGSDH")
                        .Select(t => t.Value).FirstOrDefault() == "OTHER")
                {
                    // Looks up the PSYS name that the OTHER branch of the previous block assigns,
                    // so the same entry gets a second PSBZ rewrite.
                    var evalInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.PSYS == "现金");
                    if (evalInfo != null)
                    {
                        evalInfo.PSBZ = "预付款到位（含预付100万及以上：满足预付工程款支付条件，预付款大于合同金额30%的，成员单位应已公开预付工程款情况）。";
                    }
                }
                else
                {
                    // In this branch two different PSYS names are looked up, and each match
                    // receives the same PSBZ text.
                    var evalInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.PSYS == "预付款");
                    if (evalInfo != null)
                    {
                        evalInfo.PSBZ = "预付款到位（含预付100万及以上：满足预付工程款支付条件，预付款大于合同金额30%的，成员单位应已公开预付工程款情况）。";
                    }

                    evalInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.PSYS == "保函承诺");
                    if (evalInfo != null)
                    {
                        evalInfo.PSBZ = "预付款到位（含预付100万及以上：满足预付工程款支付条件，预付款大于合同金额30%的，成员单位应已公开预付工程款情况）。";
                    }
                }
            }

            // Needs ConfigUpdateVersion to equal "11" exactly and CurrentMustUpdateVersion below
            // 4.16.
            if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "11" && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 4.16M)
            {
                var itemRoot = prjFileInfo.XElementConfig.Element("Root");
                var config_itemNodeList = itemRoot?.Elements("Item");
                // htbaInfo is null when no HT_BAFS entry exists, and null counts as "not 1" in
                // every comparison below.
                var htbaInfo = prjFileInfo.ProjectInfoList.Where(t => t.Name == "HT_BAFS").Select(t => t.Value).FirstOrDefault();
                foreach (var configItem in config_itemNodeList)
                {
                    if (configItem.Attribute("Title")?.Value == "业绩" && htbaInfo != "1")
                    {
                        // The primary evaluation list is replaced by an empty collection before
                        // the item's Nodes attribute is passed to the loader. Each config item
                        // with this Title resets the list again.
                        prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                        EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, configItem.Attribute("Nodes")?.Value);
                    }
                    else if (configItem.Attribute("Title")?.Value == "业绩" && htbaInfo == "1")
                    {
                        prjFileInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                        EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, configItem.Attribute("Nodes")?.Value);
                    }
                }

                // This lookup runs after the reload above, so it sees the freshly loaded entries,
                // not the ones that existed before the block started.
                if (htbaInfo == "1")
                {
                    var primaryEvaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.PSYS == "应急转型");
                    if (primaryEvaluateInfo != null)
                    {
                        primaryEvaluateInfo.PSBZ = "合同签订满五年之日前一周之内；承包商已正式入场施工，且提前与发包部门沟通。";
                    }
                }
                else
                {
                    var primaryEvaluateInfo = prjFileInfo.PrimaryEvaluateInfoList.FirstOrDefault(t => t.PSYS == "应急转型");
                    if (primaryEvaluateInfo != null)
                    {
                        // The non-"1" case stores two texts joined by Environment.NewLine in one
                        // PSBZ value.
                        primaryEvaluateInfo.PSBZ = "合同签订满五年之日前一周之内；部分子项目已完工，承包商剩余部分已正式入场施工，且提前与发包部门沟通。" + Environment.NewLine + "合同签订满五年之日前一周之内；部分子项目已完工，承包商剩余子项已正式入场施工。";
                    }
                }

                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            
            // Version-specific transformation work is delegated to TxFileUpdate_QuavoVel. The open
            // documents are refreshed only after it returns.
            if (FormatHelper.SortIdxCompare("3.18", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.18"))
            {
                TxFileUpdate_QuavoVel.UpdateTx_3_18(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            // Runs when both SortIdxCompare checks hold: ConfigUpdateVersion against "0.06" with
            // the extra true flag, and "0.06" against CurrentUpdateVersion.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "0.06", true)
                && FormatHelper.SortIdxCompare("0.06", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion))
            {
                // Each of the three project info entries is set only if found; a missing one is
                // skipped without error.
                var projectNumberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Name == "HT_SFKS");
                if (projectNumberInfo != null) projectNumberInfo.Value = "SA1";
                var numberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Name == "ZJJCFJ");
                if (numberInfo != null) numberInfo.Value = "YL";
                var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Name == "ZJFJ");
                if (projectInfo != null) projectInfo.Value = "SG1Y";
                var root = prjFileInfo.XElementConfig.Element("Root");
                var itemNodeList = root?.Elements("Item");
                // Because ZJJCFJ was set to YL just above, this lookup finds the same entry, and
                // the chain below resolves to YL. Professional-level items are then loaded through
                // the YL branch.
                var itemInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Name == "ZJJCFJ");
                if (itemInfo != null)
                {
                    if (itemInfo.Value.Contains("YL"))
                    {
                        itemInfo.Value = "YL";
                    }
                    else if (itemInfo.Value.Contains("PP"))
                    {
                        itemInfo.Value = "PP";
                    }
                    else if (itemInfo.Value.Contains("YL"))
                    {
                        itemInfo.Value = "YL";
                    }
                    else
                    {
                        itemInfo.Value = "YL";
                    }
                    var itemType = itemInfo.Value;
                    if (itemNodeList != null)
                    {
                        // All four lists are cleared only when the config has Item nodes. They are
                        // then rebuilt purely from those nodes, so entries with no matching node
                        // are gone afterwards.
                        prjFileInfo.TechArticlesList.Clear(); 
                        prjFileInfo.TechArticlesListSwb.Clear();
                        prjFileInfo.PrimaryEvaluateInfoList.Clear();
                        prjFileInfo.SwbPrimaryEvaluateInfoList.Clear();
                        foreach (var itemNode in itemNodeList)
                        {
                            // Each node is dispatched on its Type attribute. A professional-level
                            // node is loaded only when itemType is YL or PP; other Types fall
                            // through untouched.
                            if (itemNode.Attribute("Type")?.Value == "专业级" && itemType == "YL")
                            {
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, itemNode.GetXmlAttributeValue("Nodes"));
                            }
                            else if (itemNode.Attribute("Type")?.Value == "商务级")
                            {
                                EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(prjFileInfo, itemNode.GetXmlAttributeValue("Nodes"));
                            }
                            else if (itemNode.Attribute("Type")?.Value == "质疑报告技术详细")
                            {
                                EvaluateInfoManager.LoadTechEvaluateInfo(prjFileInfo, itemNode.GetXmlAttributeValue("Nodes"));
                            }
                            else if (itemNode.Attribute("Type")?.Value == "专业级" && itemType == "PP")
                            {
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, itemNode.GetXmlAttributeValue("Nodes"));
                            }
                            else if (itemNode.Attribute("Type")?.Value == "专业级" && itemType == "PP")
                            {
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, itemNode.GetXmlAttributeValue("Nodes"));
                            }
                        }

                        // The data XML is regenerated from the reloaded lists before the template
                        // list is reloaded and the Word files are switched.
                        ProjectFileManager.Instance.CreateDataXml(prjFileInfo);
                        var vmWordEdit = ViewModelExtensions.GetVM<WordEditViewModel>();
                        ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                        // One Word file per distinct BaseSection, opened at BaseDir plus the
                        // section key. The inner loop walks the whole WordTemplateConfigList, so
                        // each section receives the same bookmark map.
                        foreach (var key in prjFileInfo.WordTemplateConfigList.GroupBy(t => t.BaseSection)
                                     .Select(t => t.Key).ToList())
                        {
                            // Dictionary.Add throws on a duplicate or null key. Two configs
                            // resolving to the same bookmark, or a config with no bookmark at all,
                            // would therefore end the migration here.
                            var keyValuePairs = new Dictionary<string, string>();
                            foreach (var wordTemplateConfigInfo in prjFileInfo.WordTemplateConfigList.Where(t =>
                                         !string.IsNullOrEmpty(t.TemplateUrl)))
                            {
                                // TemplateLinkId takes precedence over TemplateLinkId2, and
                                // entries with neither are skipped. For example, with
                                // TemplateLinkId empty, TemplateLinkId2 "x", TemplateBookmark2
                                // null and BookMark "B", the map gets "B" mapped to BaseDir plus
                                // TemplateUrl2. Only entries with a non-empty TemplateUrl reach
                                // this test, even in the second branch.
                                if (!string.IsNullOrEmpty(wordTemplateConfigInfo.TemplateLinkId))
                                {
                                    keyValuePairs.Add(
                                        wordTemplateConfigInfo.TemplateBookmark ?? wordTemplateConfigInfo.BookMark,
                                        prjFileInfo.BaseDir + wordTemplateConfigInfo.TemplateUrl);
                                }
                                else if (!string.IsNullOrEmpty(wordTemplateConfigInfo.TemplateLinkId2))
                                {
                                    keyValuePairs.Add(
                                        wordTemplateConfigInfo.TemplateBookmark2 ?? wordTemplateConfigInfo.BookMark,
                                        prjFileInfo.BaseDir + wordTemplateConfigInfo.TemplateUrl2);
                                }

                            }

                            // The shared StaticObj caches are handed to the switch along with the
                            // validation list and the bookmark map.
                            vmWordEdit.WordOperate.DynamicSwitchWord(
                                prjFileInfo.BaseDir + key,
                                prjFileInfo.ValidateList,
                                keyValuePairs,
                                StaticObj.WordTextFieldValueCache,
                                StaticObj.WordCheckBoxValueCache,
                                StaticObj.WordTextFieldEmptyValueCache,
                                StaticObj.WordTableCache,
                                StaticObj.DiabledWordFields,
                                StaticObj.SyncCanEditWordFieldDict
                            );

                        }
                        // Editable bookmarks are reloaded after every section has been switched
                        // and before the final refresh.
                        vmWordEdit.ReloadCanEditBookmarks();
                        vmWordEdit.UpdateAllWord(true);
                    }
                }
            }

            
            // A second chapter migration with the same shape as the block above it. Both
            // SortIdxCompare checks must hold, against "06.02" and "06.03".
            if (FormatHelper.SortIdxCompare("06.02", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion)
                && FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "06.03"))
            {
                // Same warning and chapter copy as the earlier chapter block, using the same
                // source and target paths.
                MessageBoxService.Warning("新文件包更新章节信息，请联系官方人员索取《模板更新包》替换三级编目模板文件。");
                var vmWordEdit = ViewModelExtensions.GetVM<WordEditViewModel>();
                var updateInfoList = new List<WordUpdateInfo>()
                {
                    new WordUpdateInfo()
                    {
                        UpdateBookmarks = new List<string>() { WordRippleManager.Instance.AllNodeTypeKey },
                        SourcePath = AppDomain.CurrentDomain.BaseDirectory + @"updates\" + prjFileInfo.TemplateFileName +
                                     "模板文件.doc",
                        TargetPath = prjFileInfo.BaseDir + "三级编目.doc"
                    }
                };
                vmWordEdit.WordOperate.UpdateChapters(prjFileInfo.ValidateList, updateInfoList);
                // Three project info fields are set to YL when present, and ZBLX is made visible;
                // any that are missing are skipped.
                var projectNumberInfo =
                    prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Name == "ZBFJFJ");
                if (projectNumberInfo != null)
                {
                    projectNumberInfo.Value = "YL";
                }
                var numberInfo =
                    prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Name == "ZBFJZJ");
                if (numberInfo != null)
                {
                    numberInfo.Value = "YL";
                }
                var projectInfo =
                    prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Name == "ZBFJF");
                if (projectInfo != null)
                {
                    projectInfo.Value = "YL";
                }
                var projectNumberInfo2 =
                    prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Name == "ZBLX");
                if (projectNumberInfo2 != null)
                {
                    projectNumberInfo2.IsHide = false;
                }
                
                var wordEditVm = ViewModelExtensions.GetVM<WordEditViewModel>();
                var itemRoot = prjFileInfo.XElementConfig.Element("Root");
                var itemNodeList = itemRoot?.Elements("Item");
                var itemInfo =
                    prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Name == "ZJJCFJ");
                if (itemInfo != null)
                {
                    // Here ZJJCFJ is not reset beforehand, so its value is normalized: a value
                    // containing YL becomes YL, otherwise one containing PP becomes PP, and
                    // anything else becomes YL. For example "PP2" gives PP, "ABC" gives YL and
                    // "YLPP" gives YL, because YL is tested first.
                    if (itemInfo.Value.Contains("YL"))
                    {
                        itemInfo.Value = "YL";
                    }
                    else if (itemInfo.Value.Contains("PP"))
                    {
                        itemInfo.Value = "PP";
                    }
                    else if (itemInfo.Value.Contains("YL"))
                    {
                        itemInfo.Value = "YL";
                    }
                    else
                    {
                        itemInfo.Value = "YL";
                    }
                    var itemType = itemInfo.Value;
                    if (itemNodeList != null)
                    {
                        // As in the earlier block, clearing happens only when Item nodes exist,
                        // and the four lists are rebuilt solely from the configuration.
                        prjFileInfo.TechArticlesList.Clear();
                        prjFileInfo.TechArticlesListSwb.Clear();
                        prjFileInfo.PrimaryEvaluateInfoList.Clear();
                        prjFileInfo.SwbPrimaryEvaluateInfoList.Clear();
                        foreach (var itemNode in itemNodeList)
                        {
                            if (itemNode.Attribute("Type")?.Value == "专业级" && itemType == "YL")
                            {
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, itemNode.GetXmlAttributeValue("Nodes"));
                            }
                            else if (itemNode.Attribute("Type")?.Value == "商务级")
                            {
                                EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(prjFileInfo, itemNode.GetXmlAttributeValue("Nodes"));
                            }
                            else if (itemNode.Attribute("Type")?.Value == "质疑报告技术详细")
                            {
                                EvaluateInfoManager.LoadTechEvaluateInfo(prjFileInfo, itemNode.GetXmlAttributeValue("Nodes"));
                            }
                            else if (itemNode.Attribute("Type")?.Value == "专业级" && itemType == "PP")
                            {
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, itemNode.GetXmlAttributeValue("Nodes"));
                            }
                            else if (itemNode.Attribute("Type")?.Value == "专业级" && itemType == "PP")
                            {
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(prjFileInfo, itemNode.GetXmlAttributeValue("Nodes"));
                            }
                        }

                        ProjectFileManager.Instance.CreateDataXml(prjFileInfo);

                        ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);
                        // One switch per distinct BaseSection, each given the same bookmark map
                        // built from the full template list, with the same Add rules on duplicate
                        // or null keys.
                        foreach (var key in prjFileInfo.WordTemplateConfigList.GroupBy(t => t.BaseSection)
                                     .Select(t => t.Key).ToList())
                        {
                            var keyValuePairs = new Dictionary<string, string>();
                            foreach (var wordTemplateConfigInfo in prjFileInfo.WordTemplateConfigList.Where(t =>
                                         !string.IsNullOrEmpty(t.TemplateUrl)))
                            {
                                if (!string.IsNullOrEmpty(wordTemplateConfigInfo.TemplateLinkId))
                                {
                                    keyValuePairs.Add(
                                        wordTemplateConfigInfo.TemplateBookmark ?? wordTemplateConfigInfo.BookMark,
                                        prjFileInfo.BaseDir + wordTemplateConfigInfo.TemplateUrl);
                                }
                                else if (!string.IsNullOrEmpty(wordTemplateConfigInfo.TemplateLinkId2))
                                {
                                    keyValuePairs.Add(
                                        wordTemplateConfigInfo.TemplateBookmark2 ?? wordTemplateConfigInfo.BookMark,
                                        prjFileInfo.BaseDir + wordTemplateConfigInfo.TemplateUrl2);
                                }
                            }

                            wordEditVm.WordOperate.DynamicSwitchWord(
                                prjFileInfo.BaseDir + key,
                                prjFileInfo.ValidateList,
                                keyValuePairs,
                                StaticObj.WordTextFieldValueCache,
                                StaticObj.WordCheckBoxValueCache,
                                StaticObj.WordTextFieldEmptyValueCache,
                                StaticObj.WordTableCache,
                                StaticObj.DiabledWordFields,
                                StaticObj.SyncCanEditWordFieldDict
                            );

                        }
                        wordEditVm.ReloadCanEditBookmarks();
                    }

                }

                // Sits outside the ZJJCFJ check, so the documents are refreshed even when that
                // entry is missing and no reload took place.
                wordEditVm.UpdateAllWord(true);
            }

        }   
    }
}
