/*
 * Runs version-gated data migrations on a bidder project file after an update, for the RalvaDex
 * area. Each block compares a fixed version string with the file's CurrentUpdateVersion and
 * ConfigUpdateVersion through FormatHelper.SortIdxCompare. When both tests hold, it calls the
 * matching TxFileUpdate_RalvaDex step. The blocks are independent if statements evaluated in
 * source order, so one call can apply several steps in sequence, each seeing the changes of the
 * earlier ones. Most steps then ask the shared WordEditViewModel to refresh all Word content; the
 * 1.35 and 1.36 steps first re-link template bookmarks, and the last step patches project tables
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FileVerification.Business.DataManager;
using FileVerification.Business.TxFileUpdate.RalvaDex;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;


namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class MainVmBuss_RalvaDex : MainVmBussBase
    {
        /// <summary>
        /// 主界面修改ProjectFileInfo的数据，此时未刷新界面，原始文件中的CurrentUpdateVersion仍是老的版本号
        /// 文件下载前，CurrentUpdateVersion版本号新增1
        /// 原始文件中的ConfigUpdateVersion为用户已执行的最大的版本号
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AfterUpdateDY(BidderFileInfo prjFileInfo)
        {
            //从1.23升级到1.24版本时，则执行数据升级程序
            if ((FormatHelper.SortIdxCompare("1.1.23", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.1.23", true)))
            {
                // Both tests must hold. The first sets the fixed string against
                // CurrentUpdateVersion, the second sets ConfigUpdateVersion against the same
                // string, and the boolean last argument alters how SortIdxCompare compares, so the
                // step runs only inside that version window.
                TxFileUpdate_RalvaDex.UpdateBidTx_1_23(prjFileInfo);
                // The Word refresh follows the migration, so it works on data that
                // UpdateBidTx_1_23 has already changed; the view model is looked up through GetVM
                // at each use.
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            //从1.25升级到1.26版本时，则执行数据升级程序
            if ((FormatHelper.SortIdxCompare("1.1.25", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.1.25", true)))
            {
                TxFileUpdate_RalvaDex.UpdateBidTx_1_25(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            //从1.30升级到1.31版本时，则执行数据升级程序
            if ((FormatHelper.SortIdxCompare("1.1.30", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.1.30", true)
                )
                )
            {
                // This step is gated on CurrentUpdateVersion and on ConfigUpdateVersion,
                // so it runs only when both comparisons hold.
                TxFileUpdate_RalvaDex.UpdateBidTx_1_30(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            #region 升级到1.32

            //从1.30升级到1.32版本时，则执行数据升级程序
            if ((FormatHelper.SortIdxCompare("1.1.30", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.1.30", false)
                )
            )
            {
                // This block uses the same 1.1.30 bound as the previous one but passes false
                // instead of true as the last argument of the second test, so whether both blocks
                // run in one call depends on how SortIdxCompare treats that flag; if both run,
                // UpdateBidTx_1_30 comes before UpdateBidTx_1_32.
                TxFileUpdate_RalvaDex.UpdateBidTx_1_32(prjFileInfo);
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
            }

            #endregion



            #region 升级到1.35

            //从1.34升级到1.35版本时，则执行数据升级程序
            if ((FormatHelper.SortIdxCompare("1.1.34", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.1.34", false)
                )
            )
            {
                // Besides migrating data, this step re-links cross-template bookmarks in each Word
                // template and refreshes only once, after all templates are switched.
                TxFileUpdate_RalvaDex.UpdateBidTx_1_35(prjFileInfo);
                var vmWordEdit = ViewModelExtensions.GetVM<WordEditViewModel>();

                //重新加载模板集合
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);

                // Distinct TemplateUrl values in order of first appearance; ToList takes a
                // snapshot before any Word file is switched. ReloadWordTemplateList runs before
                // this read of WordTemplateConfigList.
                foreach (var path in prjFileInfo.WordTemplateConfigList.GroupBy(i => i.TemplateUrl)
                    .Select(i => i.Key).ToList())
                {
                    // A new map is built per template, but the inner loop scans the whole
                    // configuration list rather than only the entries for this path, so every
                    // template receives the same bookmark-to-file map.
                    var bookMarkRelationship = new Dictionary<string, string>();
                    foreach (var modelConfigInfo in prjFileInfo.WordTemplateConfigList.Where(i =>
                                 !string.IsNullOrEmpty(i.BookMark)))
                    {
                        if (!string.IsNullOrEmpty(modelConfigInfo.TemplateLinkId))
                        {
                            // TemplateLinkId takes precedence over TemplateLinkId2, so a config
                            // with both set contributes only its first link. The key falls back to
                            // BookMark only when TemplateBookmark is null, not when it is empty.
                            // Dictionary.Add throws ArgumentException on a repeated key. Example:
                            // BookMark "A", TemplateBookmark null, TemplateUrl "t.docx" gives "A"
                            // mapped to BaseDir + "t.docx".
                            bookMarkRelationship.Add(modelConfigInfo.TemplateBookmark ?? modelConfigInfo.BookMark,
                                prjFileInfo.BaseDir + modelConfigInfo.TemplateUrl);
                        }
                        else if (!string.IsNullOrEmpty(modelConfigInfo.TemplateLinkId2))
                        {
                            // The second link is used only when the first is empty; the same null
                            // fallback applies, and the path is joined by plain concatenation with
                            // no separator added.
                            bookMarkRelationship.Add(modelConfigInfo.TemplateBookmark2 ?? modelConfigInfo.BookMark,
                                prjFileInfo.BaseDir + modelConfigInfo.TemplateUrl2);
                        }
                    }

                    //bookMarkRelationship中找到引用的模板，然后将当前模板中引用的字段都替换掉。当前字段没有引用的区域，保持不动
                    vmWordEdit.WordOperate.DynamicSwitchWord(
                        fileName: prjFileInfo.BaseDir + path,
                        validateInfos: prjFileInfo.ValidateList,
                        switchWordBookmarks: bookMarkRelationship,
                        wordTextFieldValues: StaticObj.WordTextFieldValueCache,
                        wordCheckBoxValues: StaticObj.WordCheckBoxValueCache,
                        wordTextFieldEmptyValues: StaticObj.WordTextFieldEmptyValueCache,
                        wordDataTables: StaticObj.WordTableCache,
                        diabledWordFields: StaticObj.DiabledWordFields,
                        syncCanEditWordFieldDict: StaticObj.SyncCanEditWordFieldDict
                    );
                }

                vmWordEdit.UpdateAllWord(true);
            }

            #endregion

            #region 升级到1.36

            //升级到1.36版本时，则执行数据升级程序
            if ((FormatHelper.SortIdxCompare("1.1.36", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                 FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.1.34", false)
                )
            )
            {
                // This block repeats the 1.35 re-linking. It is gated on 1.1.36 for
                // CurrentUpdateVersion but on the same 1.1.34 bound for ConfigUpdateVersion, so
                // one call may run both blocks and switch every template twice.
                TxFileUpdate_RalvaDex.UpdateBidTx_1_36(prjFileInfo);
                var vmWordEdit = ViewModelExtensions.GetVM<WordEditViewModel>();

                //重新加载模板集合
                ProjectFileManager.Instance.ReloadWordTemplateList(prjFileInfo);

                foreach (var path in prjFileInfo.WordTemplateConfigList.GroupBy(i => i.TemplateUrl)
                             .Select(i => i.Key).ToList())
                {
                    var bookMarkRelationship = new Dictionary<string, string>();
                    foreach (var modelConfigInfo in prjFileInfo.WordTemplateConfigList.Where(i =>
                                 !string.IsNullOrEmpty(i.BookMark)))
                    {
                        if (!string.IsNullOrEmpty(modelConfigInfo.TemplateLinkId))
                        {
                            bookMarkRelationship.Add(modelConfigInfo.TemplateBookmark ?? modelConfigInfo.BookMark,
                                prjFileInfo.BaseDir + modelConfigInfo.TemplateUrl);
                        }
                        else if (!string.IsNullOrEmpty(modelConfigInfo.TemplateLinkId2))
                        {
                            bookMarkRelationship.Add(modelConfigInfo.TemplateBookmark2 ?? modelConfigInfo.BookMark,
                                prjFileInfo.BaseDir + modelConfigInfo.TemplateUrl2);
                        }
                    }

                    //bookMarkRelationship中找到引用的模板，然后将当前模板中引用的字段都替换掉。当前字段没有引用的区域，保持不动
                    vmWordEdit.WordOperate.DynamicSwitchWord(
                        fileName: prjFileInfo.BaseDir + path,
                        validateInfos: prjFileInfo.ValidateList,
                        switchWordBookmarks: bookMarkRelationship,
                        wordTextFieldValues: StaticObj.WordTextFieldValueCache,
                        wordCheckBoxValues: StaticObj.WordCheckBoxValueCache,
                        wordTextFieldEmptyValues: StaticObj.WordTextFieldEmptyValueCache,
                        wordDataTables: StaticObj.WordTableCache,
                        diabledWordFields: StaticObj.DiabledWordFields,
                        syncCanEditWordFieldDict: StaticObj.SyncCanEditWordFieldDict
                    );
                }

                vmWordEdit.UpdateAllWord(true);
            }

            #endregion


            #region 升级到1.37

            //从1.36升级到1.37版本时，则执行数据升级程序
            if ((FormatHelper.SortIdxCompare("1.1.37", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                 FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.1.36", false)
                )
            )
            {
                // The 1.37 and 1.38 steps only migrate data; no Word refresh follows them here.
                TxFileUpdate_RalvaDex.UpdateBidTx_1_37(prjFileInfo);
            }

            #endregion


            #region 升级到1.38

            //从1.37升级到1.38版本时，则执行数据升级程序
            if ((FormatHelper.SortIdxCompare("1.1.38", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, false) &&
                 FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.1.37", false)
                )
            )
            {
                TxFileUpdate_RalvaDex.UpdateBidTx_1_38(prjFileInfo);
            }

            #endregion


            #region 运行1.42.2.57的设定数据

            //执行1.42.2.57的升级
            //新增了会标编号，但是并不会立刻升级，而是要等到1.42.2.57的时候升级
            if (
                (
                    prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == "1.42.2.56"
                 && prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion < 2.57m
                )
            )
            {
                // Unlike the other blocks, this one tests ConfigUpdateVersion by exact string
                // equality with a four-part version and compares the decimal
                // CurrentMustUpdateVersion numerically. A file at 2.56 passes; one at 2.57 or
                // above does not. Tables and rows are found by substring match on their names,
                // taking the first hit.
                var projectTable =
                    prjFileInfo.ProjectTableList.FirstOrDefault(i => i.TableName.Contains("投标人信息表格"));
                if (projectTable != null)
                {
                    // A missing table, row group or field is skipped silently, and nothing is
                    // created.
                    var tabRow = projectTable.TabRows.FirstOrDefault(i => i.RowName.Contains("基本信息"));
                    if (tabRow != null)
                    {
                        //开标观摩人数
                        var kbCount = tabRow.TabRows.Where(i =>
                            i.Value.Name == EncodedStrings.Get(5305)).Select(i => i.Value).FirstOrDefault();
                        if (kbCount != null)
                        {
                            // Overwrites the field with a fixed value whatever it held before;
                            // only the first matching field in the group changes.
                            kbCount.Value = EncodedStrings.Get(30246);
                        }
                    }
                }

                //更新项目清单
                var planDetailTable = prjFileInfo.ProjectTableList.FirstOrDefault(i =>
                    i.TableName.Contains(EncodedStrings.Get(-3860)));
                // Only the first table whose name contains the looked-up text is patched.
                if (planDetailTable != null && planDetailTable.TabRows.Count > 0)
                {
                    foreach (var tabRow in planDetailTable.TabRows)
                    {
                        foreach (var row in tabRow.TabRows)
                        {
                            // Every field with the matching name in every row group is patched,
                            // and Replace changes all occurrences of the substring within the
                            // value.
                            if (row.Value.Name == EncodedStrings.Get(2130))
                            {
                                row.Value.Value =
                                    row.Value.Value.Replace(EncodedStrings.Get(8660), EncodedStrings.Get(8698));
                            }
                        }
                    }
                }

                // The Word refresh runs before UpdateBidTx_1_42_2_57, so it reflects the table
                // edits above but not what that step changes.
                ViewModelExtensions.GetVM<WordEditViewModel>().UpdateAllWord(true);
                TxFileUpdate_RalvaDex.UpdateBidTx_1_42_2_57(prjFileInfo);
            }

            #endregion
        }
    }
}
