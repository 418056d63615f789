/*
 * Builds the cached Word tables and approval-person text fields for a project file, decides
 * whether a linked field may be edited, and handles clicks on table bookmarks in the Word view.
 * PrepareWordTable empties StaticObj.WordTableCache and refills it, using the general table
 * builders, then PrepareSpecialWordTable for tables keyed by Pid. It then writes seven
 * approval-person strings into StaticObj.WordTextFieldValueCache. TableClick maps a bookmark name
 * to an editing dialog, and reloads the edit view only when that dialog returns true. Both the
 * table methods and TableClick read the same BidderFileInfo lists: ProjectTableList,
 * ProjectInfoList and TableValidateList.
 */
using System.Collections.Generic;
using System.Linq;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Pelterix;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using Row = FileVerification.Model.Row;
using System;
using System.Collections.Concurrent;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss
{
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
    {
        /// <summary>
        /// With no tableIds (null or empty) the whole cache is rebuilt. With tableIds, the cache
        /// holds only the tables whose Id is listed, because it is cleared first in both cases. The
        /// approval-person fields are refreshed either way.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // Clearing before the null check means a null prjFileInfo leaves an empty cache rather
            // than stale tables from an earlier file.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null) return;

            if (tableIds == null || tableIds.Count == 0)
            {
                //附件
                WordDataTable wordTattach = GetAttachFileTable(prjFileInfo);

                // The attachment table is added first, ahead of every per-table entry.
                StaticObj.WordTableCache.Add(wordTattach);

                foreach (var projectTable in prjFileInfo.ProjectTableList)
                {
                    WordDataTable table = GetNormalTable(projectTable, prjFileInfo);

                    if (table == null) continue;

                    // Each cached table carries its own hide flag, computed from the project table
                    // and the project's field values.
                    table.IsHideTable = LimitVisibleTable(projectTable, prjFileInfo.ProjectInfoList);

                    StaticObj.WordTableCache.Add(table);
                }

                // This runs after the normal loop so it can replace whatever the loop cached under
                // the same name. The replacement is appended at the end of the cache, not put back
                // in its old position.
                WordDataTable w6 = GetSixthJudgeTable(prjFileInfo);
                if (w6 != null)
                {
                    WordDataTable w = StaticObj.WordTableCache.FirstOrDefault(t => t.Name == "安排_第六个评委");
                    if (w != null)
                    {
                        StaticObj.WordTableCache.Remove(w);
                    }

                    StaticObj.WordTableCache.Add(w6);
                }


                // Only the presence of an ORG22 entry in ProjectInfoList is tested; its value is
                // not read. When present, a cached table named 安排_投标函附录 with 3 rows is cut down to
                // its first row.
                if (prjFileInfo.ProjectInfoList.Any(t => t.FieldCode == "ORG22"))
                {
                    //如果投标人数等于0，安排本投标函附录必须只输出一行
                    WordDataTable w5 = StaticObj.WordTableCache.FirstOrDefault(t => t.Name == "安排_投标函附录");
                    if (w5 != null && w5.Rows.Count > 1)
                    {
                        // Rows is replaced with a new one-element list instead of removing items
                        // from the existing list.
                        w5.Rows = new List<Row>() { w5.Rows[0] };
                    }
                }


                //投标函、法定代表人身份证明书、法定代表人授权书、符合性审查表、重要项评审表、一般项评审表、技术标评审表、安排_
                PrepareSpecialWordTable(prjFileInfo);
            }
            else
            {
                //按tableId更新
                foreach (var projectTable in prjFileInfo.ProjectTableList.Where(t => tableIds.Contains(t.Id)))
                {
                    // Same per-table steps as the full rebuild, but the attachment table, the
                    // sixth-judge replacement and the ORG22 row trim are skipped.
                    WordDataTable table = GetNormalTable(projectTable, prjFileInfo);

                    if (table == null) continue;

                    table.IsHideTable = LimitVisibleTable(projectTable, prjFileInfo.ProjectInfoList);
                    StaticObj.WordTableCache.Add(table);
                }

                // The same tableIds filter is passed on, so special tables outside the requested
                // set are not rebuilt.
                PrepareSpecialWordTable(prjFileInfo, tableIds);
            }


            // Each of the seven calls differs only in its code string and the four flags, and
            // writes to its own Table3_N key. An empty result is replaced with "?" before it is
            // stored.
            string content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "1", true, true, false, false);
            if (string.IsNullOrEmpty(content))
            {
                content = "?";//“专家姓名”表格中  专家姓名 栏不能为空
            }

            // AddOrUpdate stores content whether or not the key exists, so a repeated call
            // replaces the earlier value.
            StaticObj.WordTextFieldValueCache.AddOrUpdate("Table3_1ApprovalPerson", content, (oldKey, oldValue) => content);

            content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "8", true, false, true, false);
            if (string.IsNullOrEmpty(content))
            {
                content = "?";//“专家签字”表格中专家姓名栏不能为空
            }

            StaticObj.WordTextFieldValueCache.AddOrUpdate("Table3_2ApprovalPerson", content, (oldKey, oldValue) => content);

            content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "9", true, false, false, true);
            if (string.IsNullOrEmpty(content))
            {
                content = "?";//“评审专家评分汇总表”表格中  专家姓名 栏不能为空
            }

            StaticObj.WordTextFieldValueCache.AddOrUpdate("Table3_3ApprovalPerson", content, (oldKey, oldValue) => content);

            content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "11", false, true, false, false);
            if (string.IsNullOrEmpty(content))
            {
                content = "?";//评标结果汇总表 专家姓名 不能空
            }

            StaticObj.WordTextFieldValueCache.AddOrUpdate("Table3_4ApprovalPerson", content, (oldKey, oldValue) => content);

            content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "14", false, true, false, false);
            if (string.IsNullOrEmpty(content))
            {
                content = "?";//详细比较 专家姓名 不能空
            }

            StaticObj.WordTextFieldValueCache.AddOrUpdate("Table3_5ApprovalPerson", content, (oldKey, oldValue) => content);

            content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "22", false, false, true, false);
            if (string.IsNullOrEmpty(content))
            {
                content = "?";//技术标（详细比较）专家姓名 不能空
            }

            StaticObj.WordTextFieldValueCache.AddOrUpdate("Table3_6ApprovalPerson", content, (oldKey, oldValue) => content);

            content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "21", false, false, false, true);
            if (string.IsNullOrEmpty(content))
            {
                content = "?";//废标项评审表 专家姓名 不能空
            }

            StaticObj.WordTextFieldValueCache.AddOrUpdate("Table3_7ApprovalPerson", content, (oldKey, oldValue) => content);
        }

        /// <summary>
        /// 准备特殊的Word表格
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="tableIds"></param>
        private void PrepareSpecialWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // tableIds is only tested for null here. The caller passes null from the full rebuild,
            // so that path walks every project table.
            IList<ProjectTable> tables = null;
            if (tableIds == null)
            {
                tables = prjFileInfo.ProjectTableList;
            }
            else
            {
                // Filtering by Id keeps the ProjectTableList order, not the order of tableIds.
                tables = prjFileInfo.ProjectTableList.Where(r => tableIds.Contains(r.Id)).ToList();
            }

            foreach (var i in tables)
            {
                WordDataTable table = new WordDataTable();
                // The builder is chosen by Pid. P05 and P0501 share the primary-evaluation
                // builder, which receives the table's own Name. Any other Pid falls back to the
                // general builder.
                switch (i.Pid)
                {
                    case "P0200"://详细比较
                        table = GetDetailCompareTable(prjFileInfo);
                        break;
                    case "P03":
                        table = GetP03Table(prjFileInfo);
                        break;
                    case "P0350":
                        table = GetP0350Table(prjFileInfo);
                        break;
                    case "P05":
                    case "P0501":
                        table = GetPrimaryEvaluateTable_Pelterix(prjFileInfo, i.Name, prjFileInfo.PrimaryEvaluateInfoList);
                        break;
                    default:
                        table = GetNormalTable(i, prjFileInfo);
                        break;
                }

                // The name check comes after the switch and takes priority over it. For a table
                // named 废标项分析, the table the switch built is not cached. Instead, a non-null P0950
                // table takes the place of any cached 安排_一般项 entry. A null P0950 result adds
                // nothing.
                if (i.Name == "废标项分析")
                {
                    //此处是作废的废标项分析表
                    WordDataTable w5 = GetP0950Table(prjFileInfo);
                    if (w5 != null)
                    {
                        var originalT = StaticObj.WordTableCache.FirstOrDefault(t => t.Name == "安排_一般项");
                        if (originalT != null)
                        {
                            StaticObj.WordTableCache.Remove(originalT);
                        }

                        StaticObj.WordTableCache.Add(w5);
                    }
                }
                else if (table != null)
                {
                    // Tables the builders return as null are skipped, so a builder can opt a table
                    // out of the cache.
                    table.IsHideTable = LimitVisibleTable(i, prjFileInfo.ProjectInfoList);
                    StaticObj.WordTableCache.Add(table);
                }
            }
        }

        /// <summary>
        /// Fields with no LinkID are always editable. With a LinkID, the field is editable only
        /// when some ValidateInfo with that Id points, by TableId, RowNumber and ColNumber, to a
        /// project value that is non-empty and contained in validate.LinkValue. For example, a
        /// linked cell holding 是 unlocks the field when LinkValue contains 是.
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                //检查前置条件是否成立
                foreach (ValidateInfo validateInfoLink in prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID).ToList())
                {
                    ProjectNumberInfo projectNumberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.TableId == validateInfoLink.TableId
                        && p.RowNumber == validateInfoLink.RowNumber
                        && p.ColNumber == validateInfoLink.ColNumber);

                    // A missing cell or an empty value does not unlock the field; the loop then
                    // checks the next linked entry.
                    if (projectNumberInfo != null && !string.IsNullOrEmpty(projectNumberInfo.Value) && validate.LinkValue.Contains(projectNumberInfo.Value))
                    {
                        return true;
                    }
                }

                // Reached when no linked entry matched, including when ValidateList has no entry
                // with the LinkID.
                return false;
            }


            return true;
        }

        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // Table_1 opens nothing and reports false, so no reload happens.
            if (bookMarkName == "Table_1") return false;

            bool? b = null;

            if (bookMarkName == "BookMarkEnterFile")
            {
                AttachmentFileUploadViewModel vm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                // The dialog result goes into b, so the edit view reloads only when the upload
                // dialog returns true.
                b = WindowManager.ShowDialog(vm);
            }
            else
            {
                //动态Word表格会使用书签名作为表格名称，使用下划线标记，导致在匹配的时候会有BUG，因此在使用时需要把下划线后面的内容删除掉
                string bm = bookMarkName;

                // bm keeps the full bookmark name for both switch statements, while bookMarkName
                // is cut to the part before the first underscore for the TableValidate lookups.
                // For example, 金华评审专家姓名表格_1 becomes 金华评审专家姓名表格.
                bookMarkName = bookMarkName.Contains("_") ? bookMarkName.Split(new[] { "_" }, StringSplitOptions.None)[0] : bookMarkName;
                // Each fixed-name case opens a WordTablesViewModel with hard-coded init values and
                // returns true whatever the dialog returns. These cases skip the reload step at
                // the end of the method.
                switch (bm)
                {
                    case "安排_投标函格式":
                        {
                            WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                            ProjectEditInfo fileInfoEdit = prjFileInfo.GetEditInfo(true);

                            vm.Init(fileInfoEdit, "投标函格式", "P0100", "");

                            WindowManager.ShowDialog(vm);

                            return true;
                        }
                    case "安排_法定代表人身份证明书格式":
                        {
                            WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                            ProjectEditInfo fileInfoEdit = prjFileInfo.GetEditInfo(true);

                            vm.Init(fileInfoEdit, "P02", "P0200", "");

                            WindowManager.ShowDialog(vm);

                            return true;
                        }
                    case "安排_法定代表人授权书格式":
                        {
                            WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                            ProjectEditInfo fileInfoEdit = prjFileInfo.GetEditInfo(true);

                            vm.Init(fileInfoEdit, "法定代表人授权书格式", "P0300", "");

                            WindowManager.ShowDialog(vm);

                            return true;
                        }
                    case "安排_符合性审查表格":
                        {
                            WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                            ProjectEditInfo fileInfoEdit = prjFileInfo.GetEditInfo(true);

                            vm.Init(fileInfoEdit, "符合性审查表格", "P0401", "");

                            WindowManager.ShowDialog(vm);

                            return true;
                        }
                    case "安排_一般项":
                        {
                            WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                            ProjectEditInfo fileInfoEdit = prjFileInfo.GetEditInfo(true);

                            vm.Init(fileInfoEdit, "一般项", "P0901", "");

                            WindowManager.ShowDialog(vm);

                            return true;
                        }
                    case "安排_重要项分析":
                        {
                            WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                            ProjectEditInfo fileInfoEdit = prjFileInfo.GetEditInfo(true);

                            vm.Init(fileInfoEdit, "P0301", "P03", "");

                            WindowManager.ShowDialog(vm);

                            return true;
                        }
                    case "安排_技术标评审":
                        {
                            WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                            ProjectEditInfo fileInfoEdit = prjFileInfo.GetEditInfo(true);

                            vm.Init(fileInfoEdit, "P0600", "P0350", "");

                            WindowManager.ShowDialog(vm);

                            return true;
                        }
                    case "废标项分析":
                        {
                            // This case edits tab P0950 in a custom-table dialog shown at a fixed
                            // 900 by 556 size. Like the cases above, it returns true without a
                            // reload.
                            CustTableViewModel vm = VmBussFactory.CreateCustTableViewModel(prjFileInfo.TemplateFileType);

                            var fileInfoEdit = prjFileInfo.GetEditInfo(true);
                            vm.Init(fileInfoEdit, new ProjectInfoTabParam()
                            {
                                TabId = "P0950",
                                TabName = "废标项分析"
                            });

                            EmptyWindowViewModel.ShowDialog(vm, 900, 556);
                            return true;
                        }
                    default:
                        break;
                }

                // Three matches are tried in order: exact Name, then PId plus 循环表格, then Name plus
                // 表格. For example, a bookmark P05循环表格 matches an entry whose PId is P05 when no
                // entry is named P05循环表格.
                TableValidate tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);

                if (tableValidate == null) tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.PId + "循环表格" == bookMarkName);
                if (tableValidate == null) tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name + "表格" == bookMarkName);

                if (tableValidate == null) return false;

                // IsEnabled is a string, and only the exact text false blocks the click; any other
                // value, including empty, lets it through.
                if (tableValidate.IsEnabled == "false") return false;

                // These are created before the switch, but only the default branch uses them.
                WordTablesViewModel vvvmm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                ProjectEditInfo fileInfoEditt = prjFileInfo.GetEditInfo(true);

                switch (bm)
                {
                    case "金华评审专家姓名表格_1":
                    case "金华评审专家签名表格_1":
                        {
                            // The two evaluation bookmarks open WordEvaluateTableViewModel,
                            // passing the shortened bookmark name and the matched entry's PId and
                            // Id.
                            WordEvaluateTableViewModel vm = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                            vm.Init(bookMarkName, tableValidate.PId, tableValidate.Id, null);
                            b = WindowManager.ShowDialog(vm);
                            break;
                        }
                    default:
                        {
                            if (bookMarkName.Contains("商务标技术标自动隔离专用区域的作废表格"))
                            {
                                // The warning path returns true, so the caller treats the click as
                                // handled even though no dialog opened and no reload happens.
                                if (prjFileInfo.ProjectInfoList.Any(l => l.FieldCode == "ORG22"))
                                {
                                    MessageBoxService.Warning("请在保证组织信息已设置后再操作");
                                    return true;
                                }
                            }


                            if (bookMarkName.Contains("安排_一般项_商务标"))
                            {
                                if (prjFileInfo.ProjectInfoList.Any(l => l.FieldCode == "ORG29"))
                                {
                                    MessageBoxService.Warning("请在输出有废标项目后再操作");
                                    return true;
                                }
                            }

                            // The general editor is opened for the matched entry's Name, PId and
                            // Id.
                            vvvmm.Init(fileInfoEditt, tableValidate.Name, tableValidate.PId, tableValidate.Id);
                            b = WindowManager.ShowDialog(vvvmm);
                            break;
                        }
                }
            }

            // A dialog closed any way other than with true (false or null) leaves the view as it
            // is.
            if (b == true) wordEditView.ReloadEditInfo(false);

            // The return value follows the dialog result; b stays null in the branches that end
            // without showing a dialog, which makes this false.
            return b == true;
        }
    }
}
